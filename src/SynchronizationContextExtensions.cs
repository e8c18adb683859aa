/*
 * Schedules work on a SynchronizationContext and gives the caller a task that reflects how that
 * work ended. Each RunAsync and InvokeAsync overload posts a callback and returns at once. The
 * callback later runs the work and moves its result or exception into a TaskCompletionSource.
 * ToDispatcher instead returns a fire-and-forget dispatcher with no result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

public static class SynchronizationContextExtensions
{
    /// <summary>
    /// The returned delegate queues each action and returns without waiting; a null context falls
    /// back to the thread pool instead of throwing.
    /// </summary>
    public static Action<Action> ToDispatcher(this SynchronizationContext context)
    {
        if (context == null)
            return action => ThreadPool.QueueUserWorkItem(o => action());

        return delegate (Action action) { context.Post((o) => action(), false); };
    }

    public static Task<R> RunAsync<R>(this SynchronizationContext context, Func<Task<R>> task)
    {
        var tcs = new TaskCompletionSource<R>();
        // The async lambda becomes a void-returning callback, so the work's outcome reaches the
        // caller only through tcs, including exceptions thrown before or after the first await.
        context.Post(new SendOrPostCallback(async (o) =>
        {
            try
            {
                var result = await task();
                tcs.TrySetResult(result);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
            }
        }), null);

        return tcs.Task;
    }

    public static Task<R> RunAsync<R>(this SynchronizationContext context, Func<R> task) 
    {
        var tcs = new TaskCompletionSource<R>();
        // Post's state argument is null and unused; everything the callback needs is captured in
        // the closure.
        context.Post(new SendOrPostCallback(o =>
        {
            try
            {
                var result = task();
                tcs.TrySetResult(result);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
            }
        }), null);

        return tcs.Task;
    }

    public static Task RunAsync(this SynchronizationContext context, Func<Task> task)
    {
        // The bool value only marks completion; callers see a plain Task.
        var tcs = new TaskCompletionSource<bool>();
        context.Post(new SendOrPostCallback(async (o) =>
        {
            try
            {
                await task();
                tcs.TrySetResult(true);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
            }
        }), null);

        return tcs.Task;
    }

    public static Task InvokeAsync<I1, I2>(this SynchronizationContext context, Action<I1, I2> action, I1 item1, I2 item2)
    {
        var tcs = new TaskCompletionSource<bool>();
        // item1 and item2 are captured when InvokeAsync is called and passed to the action later,
        // when the context runs the callback.
        context.Post(new SendOrPostCallback((o) =>
        {
            try
            {
                action(item1, item2);
                tcs.TrySetResult(true);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
            }
        }), null);

        return tcs.Task;
    }

    public static Task InvokeAsync(this SynchronizationContext context, Action action)
    {
        var tcs = new TaskCompletionSource<bool>();
        context.Post(new SendOrPostCallback((o) =>
        {
            try
            {
                action();
                tcs.TrySetResult(true);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
            }
        }), null);

        return tcs.Task;
    }
}
