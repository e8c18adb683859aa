/*
 * Base for handlers that turn a request, read under a given mode, into a shared result and then
 * process that result.
 */
using System.Threading.Tasks;

public abstract class AbstractRequestHandler<TResult, TRequest> : CacheApi
{
    public abstract Task<SharedResource<TResult>> HandleAsync(TRequest request, ReadMode mode);
    public abstract Task ProcessAsync(SharedResource<TResult> result, TRequest request);
}
