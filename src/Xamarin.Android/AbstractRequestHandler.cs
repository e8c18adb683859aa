using System.Threading.Tasks;

public abstract class AbstractRequestHandler<TResult, TRequest> : CacheApi
{
    public abstract Task<RequestResult<TResult>> HandleAsync2(TRequest request, ReadMode mode);
    public abstract Task ProcessAsync2(RequestResult<TResult> result, TRequest request);
}
