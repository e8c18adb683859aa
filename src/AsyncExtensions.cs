/*
 * Extension methods that run a caller-supplied step first and start the job's own RunAsync only
 * after that step completes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

public static class AsyncExtensions
{
    public static async Task RunAsync( this ICancellableTask job , CancellationToken token , Func<Task> task )
    {
        await task();
        await job.RunAsync( token );
    }

    public static async Task RunAsync( this ICancellableTask job , Func<Task> task )
    {
        await task();
        // The default token can never be canceled.
        await job.RunAsync( default( CancellationToken ) );
    }

    public static Task Run( this ICancellableTask job , CancellationToken token , Action action )
    {
        // Runs synchronously, so if it throws, the job never starts and the exception reaches the
        // caller directly instead of through the returned Task.
        action();
        return job.RunAsync( token );
    }
}
