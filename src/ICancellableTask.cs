/*
 * Asynchronous work that runs with a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

public interface ICancellableTask
{
    Task RunAsync(CancellationToken cancellationToken);
}
