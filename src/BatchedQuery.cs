/*
 * Serves indexed reads through an inner handler and, after each read, starts a background run that
 * fetches the next BatchSize indices and disposes what it gets. Each HandleAsync claims the
 * running prefetch state, which stops its loop before the next index, and learns which index that
 * state is fetching. A new state replaces it, and its run waits for the previous run to finish
 * first, so runs never overlap.
 */
using System;
using System.IO;
using System.Threading.Tasks;

public sealed class BatchedQuery<T> : AbstractRequestHandler<T, int>
{
    /// <summary>
    /// Marks that no index is being prefetched; the first state starts from it.
    /// </summary>
    private const int NoIndex = -93;

    public AbstractRequestHandler<T, int> Inner;
    public int BatchSize;
    private SharedState prefetchState;

    public BatchedQuery()
    {
        // BatchSize is still 0 when the constructor runs, so this first state fetches nothing.
        prefetchState = new SharedState(this, NoIndex, default(CacheApi.ReadMode), null);
    }

    public override Task ProcessAsync(SharedResource<T> response, int key)
    {
        throw new NotImplementedException("Media Appenders do not receive data. Use the DynamicStream source instead");
    }

    public override async Task<SharedResource<T>> HandleAsync(int index, CacheApi.ReadMode mode)
    {
        Task pending;
        int current = prefetchState.TryBegin(out pending);
        SharedResource<T> result = null;
        // A default-mode read that the prefetch is not working on goes straight to a
        // batch-fetching sink instead of queuing behind the prefetch.
        if (mode == default(CacheApi.ReadMode) && current != index && Inner is ChainedAsyncLoader<T, int>)
        {
            AbstractRequestHandler<T, int> sink = ((ChainedAsyncLoader<T, int>)Inner).Sink;
            if (sink is IBatchFetcher<T, int>)
            {
                try
                {
                    result = await sink.HandleAsync(index, default(CacheApi.ReadMode));
                }
                catch (IOException)
                {
                }
            }
        }
        if (result == null)
        {
            // Waits for the claimed prefetch before reading through Inner.
            await WaitFor(TaskExtensions.ToAwaitable(pending).GetAwaiter());
            result = await ResultOf(TaskExtensions.ToAwaitable(Inner.HandleAsync(index, mode)).GetAwaiter());
        }
        // Example: index 10 with BatchSize 4 prefetches 11 to 14 in the background.
        prefetchState = new SharedState(this, index + 1, mode, prefetchState);
        return result;
    }

    /// <summary>
    /// Wraps a custom awaiter in a Task, then calls GetResult after it completes.
    /// </summary>
    private static async Task WaitFor(TaskExtensions.TaskAwaitable2.Awaiter awaiter)
    {
        if (!awaiter.IsCompleted)
        {
            var completion = new TaskCompletionSource<bool>();
            awaiter.OnCompleted(() => completion.SetResult(true));
            await completion.Task;
        }
        awaiter.GetResult();
    }

    private static async Task<SharedResource<T>> ResultOf(TaskExtensions.TaskAwaitable<SharedResource<T>>.Awaiter awaiter)
    {
        if (!awaiter.IsCompleted)
        {
            var completion = new TaskCompletionSource<bool>();
            awaiter.OnCompleted(() => completion.SetResult(true));
            await completion.Task;
        }
        return awaiter.GetResult();
    }

    private sealed class SharedState
    {
        private int current;
        private bool claimed;
        private readonly object sync;
        private SharedState previous;
        private readonly Task prefetch;

        public SharedState(BatchedQuery<T> owner, int start, CacheApi.ReadMode mode, SharedState previous = null)
        {
            current = NoIndex;
            sync = new object();
            this.previous = previous;
            int batchSize = owner.BatchSize;
            // The pool task is created once per state, and TryBegin hands it to callers.
            prefetch = AsyncBridge.RunOnPool(async () =>
            {
                if (previous != null)
                {
                    await WaitFor(TaskExtensions.ToAwaitable(previous.prefetch).GetAwaiter());
                    lock (sync)
                    {
                        // Clearing previous makes ResolveCurrent report this state's own index
                        // from here on.
                        this.previous = null;
                    }
                }
                // With start 11 and batchSize 4, last is 14. A batchSize of 0 or less skips the
                // loop.
                int last = start + batchSize - 1;
                try
                {
                    while (start <= last)
                    {
                        lock (sync)
                        {
                            // A claim from TryBegin ends the loop before the next fetch starts.
                            if (claimed)
                            {
                                current = NoIndex;
                                return;
                            }
                            current = start;
                        }
                        (await ResultOf(TaskExtensions.ToAwaitable(owner.Inner.HandleAsync(start++, mode)).GetAwaiter())).Dispose();
                    }
                }
                catch (IOException)
                {
                }
                finally
                {
                    lock (sync)
                    {
                        current = NoIndex;
                    }
                }
            });
        }

        public int ResolveCurrent()
        {
            lock (sync)
            {
                // While this state still waits on the previous run, it reports that run's index
                // instead of its own.
                return previous != null ? previous.ResolveCurrent() : current;
            }
        }

        public int TryBegin(out Task task)
        {
            task = prefetch;
            lock (sync)
            {
                claimed = true;
                return ResolveCurrent();
            }
        }
    }
}
