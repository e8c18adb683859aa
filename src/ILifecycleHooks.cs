/*
 * Asynchronous callbacks for initialization and for a kill that is pending or aborted.
 */
using System.Threading.Tasks;

public interface ILifecycleHooks
{
    Task onInitAsync();
    Task onKillPendingAsync();
    Task onKillAbortedAsync();
}
