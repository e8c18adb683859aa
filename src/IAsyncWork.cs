using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Something a caller can await; the token is passed to that wait.
/// </summary>
public interface IAsyncWork
{
    Task WaitAsync(CancellationToken cancellationToken);
}
