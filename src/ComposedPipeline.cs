/*
 * Adapts a handler for TInnerRequest into one for TRequest: each call maps the request through
 * Selector and forwards it to Inner, with the read mode or result unchanged.
 */
using System;
public sealed class ComposedPipeline<TResponse, TRequest, TInnerRequest> : AbstractRequestHandler<TResponse, TRequest> {
    public AbstractRequestHandler<TResponse, TInnerRequest> Inner;
    public Func<TRequest, TInnerRequest> Selector;
    public override System.Threading.Tasks.Task<SharedResource<TResponse>> HandleAsync(TRequest request, CacheApi.ReadMode readMode) {
        return this.Inner.HandleAsync(this.Selector(request), readMode);
    }
    /// <summary>
    /// Selector runs again here rather than reusing the request mapped in HandleAsync.
    /// </summary>
    public override System.Threading.Tasks.Task ProcessAsync(SharedResource<TResponse> result, TRequest request) {
        return this.Inner.ProcessAsync(result, this.Selector(request));
    }
}
