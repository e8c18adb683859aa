/*
 * Moves work onto the .NET thread pool and exposes its outcome as a Task. Each Start and Offload
 * overload creates a TaskCompletionSource, queues a callback with ThreadPool.QueueUserWorkItem,
 * and settles that source with the delegate's result or its exception, so callers see failures
 * only through the returned task. RunOnPool hands work to Task.Run instead. The two awaiter
 * structs let code await a hop onto a pool thread. The static constructor changes the thread pool
 * limits once, before any member is first used.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;

public static class AsyncBridge
{
    /// <summary>
    /// Awaiting this always resumes through a newly queued pool work item.
    /// </summary>
    public static readonly QueueAwaiter QueuedYield;
    /// <summary>
    /// Awaiting this resumes inline when already on a pool thread and queues otherwise.
    /// </summary>
    public static readonly PoolAwaiter InlineYield;

    /// <summary>
    /// Passing false selects int.MaxValue for both the worker and I/O limits. The bool returned by
    /// SetMaxThreads is ignored.
    /// </summary>
    static AsyncBridge() => SetMaxThreadsOnWeakSystems(false);

    public static bool IsBroken()
    {
        ThreadPool.GetMaxThreads(out var t, out var c);
        // True when either limit is under 1000; for example, 32767 workers with 500 I/O threads
        // gives true.
        return t < 1000 || c < 1000;
    }

    private static void SetMaxThreadsOnWeakSystems(bool condition)
    {
        // With condition true on a one-core machine, max is Max(2, 1) = 2; with false it is
        // int.MaxValue.
        int max = condition ? System.Math.Max(2, System.Environment.ProcessorCount) : int.MaxValue;
        ThreadPool.SetMaxThreads(max, max);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task Start(Func<Task> work)
    {
        var completion = new TaskCompletionSource<bool>();
        // The async lambda is async void under WaitCallback, so the catch below is the only path
        // by which a failure reaches the caller.
        ThreadPool.QueueUserWorkItem(async s =>
        {
            try
            {
                // A cancelled inner task rethrows OperationCanceledException here, so the returned
                // task ends faulted rather than cancelled.
                await work();
                // The bool is never observable, because the method returns the task as a plain
                // Task.
                completion.TrySetResult(false);
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
        });
        return completion.Task;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<R> Start<R>(Func<Task<R>> work)
    {
        var completion = new TaskCompletionSource<R>();
        ThreadPool.QueueUserWorkItem(async s =>
        {
            try
            {
                completion.TrySetResult(await work());
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
        });
        return completion.Task;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task Offload<P1>(Action<P1> act, P1 param1)
    {
        var completion = new TaskCompletionSource<bool>();
        // Runs act synchronously on the pool thread, using the param1 that was captured when
        // Offload was called.
        ThreadPool.QueueUserWorkItem(s =>
        {
            try
            {
                act(param1);
                completion.TrySetResult(false);
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
        });
        return completion.Task;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<R> Start<P, R>(Func<P, Task<R>> fn, P param)
    {
        var completion = new TaskCompletionSource<R>();
        ThreadPool.QueueUserWorkItem(async s =>
        {
            try
            {
                completion.TrySetResult(await fn(param));
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
        });
        return completion.Task;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task<R> Offload<R>(Func<R> func)
    {
        var completion = new TaskCompletionSource<R>();
        ThreadPool.QueueUserWorkItem(s =>
        {
            try
            {
                completion.TrySetResult(func());
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
        });
        return completion.Task;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task Offload<P1, P2>(Action<P1, P2> act, P1 param1, P2 param2)
    {
        var completion = new TaskCompletionSource<bool>();
        ThreadPool.QueueUserWorkItem(s =>
        {
            try
            {
                act(param1, param2);
                completion.TrySetResult(false);
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
        });
        return completion.Task;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Task Offload(Action act)
    {
        var completion = new TaskCompletionSource<bool>();
        ThreadPool.QueueUserWorkItem(s =>
        {
            try
            {
                act();
                completion.TrySetResult(false);
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
        });
        return completion.Task;
    }

    /// <summary>
    /// Task.Run unwraps the task returned by an async delegate, so the result follows that inner
    /// task's completion.
    /// </summary>
    public static Task<R> RunOnPool<R>(Func<Task<R>> func) => Task.Run<R>(func);
    public static Task RunOnPool(Func<Task> func) => Task.Run(func);
    public static Task RunOnPool(Action func) => Task.Run(func);

    public struct PoolAwaiter : INotifyCompletion
    {
        /// <summary>
        /// Always false, so every await calls OnCompleted instead of continuing synchronously.
        /// </summary>
        public bool IsCompleted => false;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public PoolAwaiter GetAwaiter() => this;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void GetResult() { }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void OnCompleted(Action continuation)
        {
            // On a pool thread, the continuation runs on the current stack before OnCompleted
            // returns, and no thread switch happens.
            if (Thread.CurrentThread.IsThreadPoolThread)
            {
                continuation.Invoke();
                return;
            }
            ThreadPool.QueueUserWorkItem(s => continuation.Invoke(), false);
        }
    }

    public struct QueueAwaiter : INotifyCompletion
    {
        /// <summary>
        /// Always false. Unlike PoolAwaiter, OnCompleted queues the continuation even from a pool
        /// thread, so it always runs as a separate work item.
        /// </summary>
        public bool IsCompleted => false;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public QueueAwaiter GetAwaiter() => this;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void GetResult() { }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void OnCompleted(Action continuation) =>
            ThreadPool.QueueUserWorkItem(s => continuation.Invoke(), false);
    }
}
