/*
 * Reads go to Sink first unless the mode is Refresh, fall back to Source when the sink throws an
 * IOException, and the source result is handed to Sink.ProcessAsync before it is returned. A
 * static helper records one thread's managed id so later calls can be checked against it, and
 * reads or swaps the current synchronization context.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

public sealed class ChainedAsyncLoader<TData, TRequest> : AbstractRequestHandler<TData, TRequest>
{
    public AbstractRequestHandler<TData, TRequest> Source;
    public AbstractRequestHandler<TData, TRequest> Sink;

    public override async Task<SharedResource<TData>> HandleAsync(TRequest request, CacheApi.ReadMode mode)
    {
        // Refresh skips the sink, so the source is always asked; any other mode first tries the
        // sink with Default.
        if (mode != CacheApi.ReadMode.Refresh)
        {
            try
            {
                // Only an IOException counts as a miss and falls through to the source; other
                // exceptions propagate.
                return await Sink.HandleAsync(request, CacheApi.ReadMode.Default).ToAwaitable();
            }
            catch (IOException)
            {
            }
        }

        SharedResource<TData> result = await Source.HandleAsync(request, mode).ToAwaitable();
        // The result is returned only after sink processing completes; if ProcessAsync throws, the
        // caller gets that exception instead.
        await Sink.ProcessAsync(result, request).ToAwaitable();
        return result;
    }

    public override Task ProcessAsync(SharedResource<TData> result, TRequest request)
    {
        return Sink.ProcessAsync(result, request);
    }
}

public static class ThreadAffinity
{
    /// <summary>
    /// The field is volatile so that other threads' checks see the id written by CaptureThreadId;
    /// it stays zero until that call.
    /// </summary>
    private static volatile int capturedThreadId;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static SynchronizationContext GetCurrentContext()
    {
        return SynchronizationContext.Current;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void RestoreContext(SynchronizationContext context)
    {
        // The context is set only when it differs from the current one, which skips a redundant
        // set.
        if (context != SynchronizationContext.Current)
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }

    public static void CaptureThreadId()
    {
        capturedThreadId = Environment.CurrentManagedThreadId;
    }

    public static bool IsCapturedThread()
    {
        return Environment.CurrentManagedThreadId == capturedThreadId;
    }

    public static void EnsureCapturedThread()
    {
        if (!IsCapturedThread())
        {
            throw new Exception();
        }
    }
}
