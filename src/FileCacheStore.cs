/*
 * Stores byte blobs as files named by key under the internal path, running each read and write
 * through AsyncBridge.RunOnPool. A read fills a buffer taken from Pool and returns it as a
 * SharedResource segment. A write creates or overwrites the file from a segment. Any failed read
 * or write deletes the file.
 */
using System;
using System.IO;
using System.Threading.Tasks;

public sealed class FileCacheStore
	: AbstractRequestHandler<ArraySegment<byte>, string>
{
	public static string GetFilePath(string key)
	{
		return Path.Combine(MainActivity2.Current().GetInternalPath(), key);
	}

	public ObjectPool<ArraySegment<byte>> Pool;

	public override Task<SharedResource<ArraySegment<byte>>>
	HandleAsync(
		string key,
		CacheApi.ReadMode mode)
	{
		return AsyncBridge.RunOnPool<SharedResource<ArraySegment<byte>>> (async () =>
			{
				string filePath = GetFilePath (key);
				// The pooled array caps the readable size, because a MemoryStream over a fixed
				// array cannot grow, so an oversized file throws and ends in the general catch.
				SharedResource<ArraySegment<byte>> item = Pool.Acquire ();

				try
				{
					byte[] bytes = item.Resource.Array;
					int length;
					using (FileStream fileStream
						= new FileStream (filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
					using (MemoryStream memoryStream = new MemoryStream (bytes)) {
						await TaskExtensions.ToAwaitable (fileStream.CopyToAsync (memoryStream, bytes.Length));

						// Position is the byte count copied, so a 300-byte file in a 4096-byte
						// buffer yields segment (bytes, 0, 300).
						length = (int)memoryStream.Position;
					}

					item.Resource = new ArraySegment<byte> (bytes, 0, length);

					return item;
				}
				catch (IOException)
				{
					// The item reaches the caller only on success, so it is disposed here before
					// rethrowing.
					item.Dispose ();
					try {
						File.Delete (filePath);
					} catch {
					}
					throw;
				}
				catch (Exception exception)
				{
					item.Dispose ();
					try {
						File.Delete (filePath);
					} catch {
					}
					throw new IOException (string.Empty, exception);
				}
			});
	}

	public override Task ProcessAsync(SharedResource<ArraySegment<byte>>
													  data,
												  string key)
	{
		return AsyncBridge.RunOnPool(async () =>
			{
				string filePath = GetFilePath (key);

				try
				{
					ArraySegment<byte> segment = data.Resource;
					using (FileStream fileStream
						= new FileStream (filePath, FileMode.Create, FileAccess.Write, FileShare.None))
					using (MemoryStream memoryStream = new MemoryStream (segment.Array,
						segment.Offset,
						segment.Count)) {
						await TaskExtensions.ToAwaitable (memoryStream.CopyToAsync (fileStream, segment.Count));
					}
				}
				catch (Exception)
				{
					// Write failures are swallowed after the partial file is removed, so the
					// returned task still completes normally.
					try {
						File.Delete(filePath);
					} catch {
					}
				}
			});
	}
}
