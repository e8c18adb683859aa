using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Set of keys backed by a dictionary; the bool values are stored but never read here.
/// </summary>
public sealed class CharLookup<T> : IEnumerable<T>
{
    private readonly Dictionary<T, bool> items = new Dictionary<T, bool>();

    public bool this[T key]
    {
        set { items[key] = value; }
    }

    public bool ContainsKey(T key)
    {
        return items.ContainsKey(key);
    }

    public void Add(T item)
    {
        // Throws on a duplicate key, whereas the indexer setter adds or overwrites.
        items.Add(item, false);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return items.Keys.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
