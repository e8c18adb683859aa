/*
 * Awaits an object that implements IAsyncWork, otherwise disposes it if it is IDisposable, and
 * does nothing for any other object.
 */
using System;

public static class TaskObjectExtensions {
    public static async System.Threading.Tasks.Task WaitAsync(this object source, System.Threading.CancellationToken cancellationToken) {
        if (source is IAsyncWork)
            await ((IAsyncWork)source).WaitAsync(cancellationToken);
        else
            (source as IDisposable)?.Dispose();
    }

    public static async System.Threading.Tasks.Task WaitAsync(this object source) {
        // The caller cannot cancel this wait.
        await source.WaitAsync(System.Threading.CancellationToken.None);
    }
}
