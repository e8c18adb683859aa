/*
 * Indexed, countable, enumerable collection that allows removal by position, with its indexer
 * named Item.
 */
using System.Collections;

public interface IItemCollection
{
    void RemoveAt(int index);
    [System.Runtime.CompilerServices.IndexerName("Item")]
    object this[int index] { get; }
    int Count { get; }
    IEnumerator GetEnumerator();
}
