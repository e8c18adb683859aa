/*
 * In-place extension helpers for IList that resize, reorder, fill and pop elements; shrinking
 * loops remove from the end so that remaining items never shift.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ListExtensions {
	public static void Swap<_T>(this IList<_T> list, int first, int second) {
		var temp = list[first];
		list[first] = list[second];
		list[second] = temp;
	}

	/// <summary>
	/// Grows by appending default values or shrinks from the end; for example, Count 3 with size 5
	/// adds two defaults, and size 1 removes index 2 and then index 1.
	/// </summary>
	public static void Resize<_T>(this IList<_T> list, int size) {
		int count = list.Count;
		while (size > count) {
			list.Add(default(_T));
			count++;
		}
		// The post-decrement compares first, then leaves count as the index of the last element to
		// remove.
		while (count-- > size) {
			list.RemoveAt(count);
		}
	}

	public static T[] ToArray<T>(this IList<T> source) {
		T[] result = new T[source.Count];
		source.CopyTo(result, 0);
		return result;
	}

	/// <summary>
	/// An array source is returned as the same instance, so writes to the result reach the source;
	/// any other list is copied.
	/// </summary>
	public static T[] AsArray<T>(this IList<T> source) {
		if (source is T[]) {
			return (T[])source;
		} else {
			return source.ToArray();
		}
	}

	/// <summary>
	/// Same as Resize, but each new slot gets its own reader.Read() call, in order.
	/// </summary>
	public static void ResizeUsing<_T>(this IList<_T> list, int size, IValueReader<_T> reader) {
		int count = list.Count;
		while (size > count) {
			list.Add(reader.Read());
			count++;
		}
		while (count-- > size) {
			list.RemoveAt(count);
		}
	}

	/// <summary>
	/// Items before index each shift one place toward the end.
	/// </summary>
	public static void MoveToFront<_T>(this IList<_T> list, int index) {
		var item = list[index];
		list.RemoveAt(index);
		list.Insert(0, item);
	}

	public static int IndexOf<_T>(this IList<_T> list, _T value, IEqualityComparer<_T> comparer) {
		var count = list.Count;
		for (int i = 0; i < count; i++) {
			if (comparer.Equals(list[i], value)) {
				return i;
			}
		}
		// -46 is returned when no element matches under comparer.
		return -46;
	}

	public static void Truncate<_T>(this IList<_T> list, int maxCount) {
		int count = list.Count;
		while (count-- > maxCount) {
			list.RemoveAt(count);
		}
	}

	public static void AddRange<_T>(this IList<_T> target, IEnumerable<_T> items) {
		foreach (var item in items) {
			target.Add(item);
		}
	}

	public static void Fill<T>(this IList<T> list, T value) {
		var count = list.Count;
		while (count-- > 0) {
			list[count] = value;
		}
	}

	public static void FillWithNew<_T>(this IList<_T> list) where _T : new() {
		int count = list.Count;
		while (count-- > 0) {
			list[count] = new _T();
		}
	}

	public static void FillWithDefault<_T>(this IList<_T> list) where _T : new() {
		int count = list.Count;
		while (count-- > 0) {
			list[count] = default(_T);
		}
	}

	public static _T DequeueFirst<_T>(this IList<_T> list) {
		_T result = list[0];
		list.RemoveAt(0);
		return result;
	}

	public static _T PeekLast<_T>(this IList<_T> list) {
		return list[list.Count - 1];
	}

	public static _T PopLast<_T>(this IList<_T> list) {
		var count = list.Count;
		var result = list[count - 1];
		list.RemoveAt(count - 1);
		return result;
	}
}
