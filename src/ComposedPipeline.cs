using System;
public sealed class ComposedPipeline<TResponse, TRequest, TInnerRequest> : AbstractRequestHandler<TResponse, TRequest> {
    public AbstractRequestHandler<TResponse, TInnerRequest> Inner;
    public Func<TRequest, TInnerRequest> Selector;
    public override System.Threading.Tasks.Task<SharedResource<TResponse>> HandleAsync2(TRequest request, CacheApi.ReadMode readMode) {
        return this.Inner.HandleAsync2(this.Selector(request), readMode);
    }
    public override System.Threading.Tasks.Task ProcessAsync2(SharedResource<TResponse> result, TRequest request) {
        return this.Inner.ProcessAsync2(result, this.Selector(request));
    }
}
