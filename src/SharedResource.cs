/*
 * Wraps a value with a thread-safe reference count; each Dispose call decrements it, and only the
 * call that brings it to zero disposes the value, if the value implements IDisposable.
 */
using System;
using System.Threading;

// ReSharper disable CheckNamespace

/// <summary>
/// Reference-counted holder of a shared resource.
/// </summary>
public sealed class SharedResource<T> : IDisposable {
	/// <summary>
	/// Starts at one, so the creator holds the first reference without calling AddReference.
	/// </summary>
	private volatile uint _referenceCount = 1u;

	public T Resource;

	public void AddReference(uint count) {
		Interlocked.Add(ref _referenceCount, count);
	}

	public void AddReference() {
		AddReference(1u);
	}

	public bool IsUnreferenced() {
		return _referenceCount == 0u;
	}

	public void Dispose() {
		uint remaining = Interlocked.Decrement(ref _referenceCount);
		if (remaining != 0u) {
			return;
		}
		IDisposable disposable = Resource as IDisposable;
		if (disposable == null) {
			return;
		}
		disposable.Dispose();
	}
}
