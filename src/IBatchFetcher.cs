using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

// In-memory cache: keeps one reference to each of the last entries it was handed.
public sealed class IBatchFetcher<T, TKey> : AbstractRequestHandler<T, TKey>
{
    private readonly int capacity;
    private readonly List<KeyValuePair<TKey, SharedResource<T>>> entries = new List<KeyValuePair<TKey, SharedResource<T>>>();

    public IBatchFetcher(int capacity)
    {
        this.capacity = capacity;
    }

    public override Task<SharedResource<T>> HandleAsync(TKey key, CacheApi.ReadMode mode)
    {
        lock (entries)
        {
            // Searches newest first, so if a key was stored twice the latest entry wins.
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                if (EqualityComparer<TKey>.Default.Equals(entries[i].Key, key))
                {
                    // The caller receives its own reference and must dispose it.
                    entries[i].Value.AddReference();
                    return Task.FromResult(entries[i].Value);
                }
            }
        }
        // A miss is a faulted task with IOException, the form ChainedAsyncLoader treats as a miss.
        return TaskExtensions.FromException<SharedResource<T>>(new IOException());
    }

    public override Task ProcessAsync(SharedResource<T> result, TKey key)
    {
        lock (entries)
        {
            result.AddReference();
            entries.Add(new KeyValuePair<TKey, SharedResource<T>>(key, result));
            // Evicts the oldest entry once over capacity; e.g. with capacity 2 the third add
            // disposes the first. Duplicate keys count towards capacity.
            if (entries.Count > capacity)
            {
                entries[0].Value.Dispose();
                entries.RemoveAt(0);
            }
        }
        return TaskExtensions.CompletedTrue;
    }
}
