/*
 * Decodes byte buffers from a source handler into Android bitmaps on a pool thread, retrying once
 * with a refresh when cached bytes fail to decode.
 */
using System;
using System.Threading.Tasks;

public sealed class BitmapRequestHandler<TKey>: AbstractRequestHandler<IDisposable, TKey> {
	public AbstractRequestHandler<ArraySegment<byte>, TKey> Source;
	public override Task<SharedResource<IDisposable>> HandleAsync(TKey key, CacheApi.ReadMode mode) {
		return AsyncBridge.RunOnPool<SharedResource<IDisposable>>(async () => {
			for(;;) {
				// Each pass disposes its source entry, so a failed decode releases its bytes
				// before the retry.
				using(var entry = await TaskExtensions.ToAwaitable(Source.HandleAsync(key, mode))) {
					var bytes = entry.Resource;
					var bitmap = global::Android.Graphics.BitmapFactory.DecodeStream(new System.IO.MemoryStream(bytes.Array, bytes.Offset, bytes.Count));
					if(bitmap == null) {
						// Only Cached reads get a second pass; a Refresh failure throws
						// IOException.
						if(mode == CacheApi.ReadMode.Cached) {
							mode = CacheApi.ReadMode.Refresh;
							continue;
						}
						throw new System.IO.IOException();
					}
					return new SharedResource<IDisposable> { Resource = bitmap };
				}
			}
		});
	}
	public override Task ProcessAsync(SharedResource<IDisposable> entry, TKey key) {
		return TaskExtensions.CompletedTrue;
	}
}
