using System.Threading.Tasks;

public abstract class AbstractRequestHandler<TResult, TRequest> : CacheApi
{
    public abstract Task<SharedResource<TResult>> HandleAsync2(TRequest request, ReadMode mode);
    public abstract Task ProcessAsync2(SharedResource<TResult> result, TRequest request);
}
