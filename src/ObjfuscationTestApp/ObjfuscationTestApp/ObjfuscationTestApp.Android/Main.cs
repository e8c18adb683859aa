using System;

// ReSharper disable CheckNamespace

/// <summary>
/// Reference-counted holder of a shared resource.
/// </summary>
public sealed class SharedResource<T> : IDisposable {
	private volatile uint _referenceCount = 1u;

	public T Resource;

	public void AddReference(uint count) {
		_referenceCount = _referenceCount + count;
	}

	public void AddReference() {
		AddReference(1u);
	}

	public bool IsUnreferenced() {
		return _referenceCount == 0u;
	}

	public void Dispose() {
		uint remaining = _referenceCount - 1u;
		_referenceCount = remaining;
		if (remaining != 0u) {
			return;
		}
		IDisposable disposable = (object)Resource as IDisposable;
		if (disposable == null) {
			return;
		}
		disposable.Dispose();
	}
}
