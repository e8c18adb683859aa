/// <summary>
/// Allocates a default-filled array of T with the given length.
/// </summary>
public static class ArrayFactory<T> {
	public static T[] CreateArray(int length) {
	return new T[length];
	}
}
