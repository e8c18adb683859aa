/*
 * Keeps a list whose items each store their own position through WriteValue, so IndexOf can answer
 * by reading that stored value instead of scanning. Every mutating method rewrites the positions
 * of the items it shifts and then calls VerifyIndices, which walks the whole list and throws if
 * any stored value differs from the real position. Reads, enumeration and the IItemCollection view
 * go straight to the underlying List.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// ReSharper disable CheckNamespace

#pragma warning disable SA1402 // File may only contain a single type

public sealed class IndexedList<T> : IList<T>, IItemCollection where T : IMutableValue<int>
{
    /// <summary>
    /// 数据
    /// </summary>
    private readonly List<T> items = new List<T>();

    /// <summary>
    /// 初始化
    /// </summary>
    public IndexedList()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public IndexedList(IEnumerable<T> collection)
    {
        AddRange(collection);
        VerifyIndices();
    }

    /// <inheritdoc />
    public int IndexOf(T item)
    {
        // The stored position is trusted only after range and equality checks, so a stale or
        // foreign item yields -1; a null item throws on ReadValue.
        var i = item.ReadValue();
        return i < 0 || i >= items.Count || !EqualityComparer<T>.Default.Equals(items[i], item) ? -1 : i;
    }

    /// <param name="index"></param>
    /// <param name="item"></param>
    public void Insert(int index, T item)
    {
        items.Insert(index, item);
        item.WriteValue(index);
        // Items after the insertion point moved up one; e.g. inserting x at 1 into a0,b1,c2 gives
        // a0,x1,b2,c3.
        for (var i = index + 1; i < items.Count; i++)
        {
            items[i].WriteValue(i);
        }

        VerifyIndices();
    }

    /// <summary>
    /// 移除指定位置的项
    /// </summary>
    /// <param name="index">指定位置</param>
    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
        // Items after the removed one moved down, so renumber from index onward.
        for (var i = index; i < items.Count; i++)
        {
            items[i].WriteValue(i);
        }

        VerifyIndices();
    }

    /// <summary>
    /// 获取或者设置指定位置的值
    /// </summary>
    public T this[int index]
    {
        get => items[index];
        set
        {
            items[index] = value;
            value.WriteValue(index);
            VerifyIndices();
        }
    }

    /// <inheritdoc />
    public void Add(T item)
    {
        item.WriteValue(items.Count);
        items.Add(item);
        VerifyIndices();
    }

    /// <summary>
    /// 添加范围
    /// </summary>
    public void AddRange(IEnumerable<T> collection)
    {
        var n = items.Count;
        foreach (var v in collection)
        {
            // Numbering continues from the current count: with 2 items present, three added items
            // get 2, 3 and 4; the same instance appearing twice is renumbered and fails
            // verification.
            v.WriteValue(n++);
            items.Add(v);
        }

        VerifyIndices();
    }

    /// <inheritdoc />
    public void Clear()
    {
        items.Clear();
        VerifyIndices();
    }

    /// <inheritdoc />
    public bool Contains(T item)
    {
        return IndexOf(item) >= 0;
    }

    /// <inheritdoc />
    public void CopyTo(T[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    /// <inheritdoc />
    public int Count => items.Count;

    /// <inheritdoc />
    public bool IsReadOnly => false;

    /// <inheritdoc />
    public bool Remove(T item)
    {
        var i = IndexOf(item);
        if (i < 0)
        {
            VerifyIndices();
            return false;
        }

        RemoveAt(i);
        VerifyIndices();
        return true;
    }

    /// <summary>
    /// Full linear check run after each mutation; an empty list passes, and a failure throws after
    /// the change has already been applied.
    /// </summary>
    private void VerifyIndices()
    {
        var index = 0;
        foreach (var u in items)
        {
            if (u.ReadValue() != index++)
            {
                throw new Exception();
            }
        }
    }

    private IEnumerator<T> CreateEnumerator()
    {
        return items.GetEnumerator();
    }

    /// <inheritdoc />
    public IEnumerator<T> GetEnumerator()
    {
        return CreateEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return CreateEnumerator();
    }

    object IItemCollection.this[int index] => this[index];

    IEnumerator IItemCollection.GetEnumerator()
        => CreateEnumerator();
}

#pragma warning restore SA1402 // File may only contain a single type
