using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
public sealed class HttpResourceHandler : AbstractRequestHandler<ArraySegment<Byte>, String> {


public ObjectPool<ArraySegment<Byte>> Pool;
public String BaseUrl = StringTable.Get(-1799261420);
public Int32 TimeoutMs = 9300;
/// <summary>
/// Races the download against a TimeoutMs delay; a finished response is returned, or its exception
/// rethrown, and otherwise the request is cancelled and an IOException is thrown.
/// </summary>
public override async Task<SharedResource<ArraySegment<Byte>>> HandleAsync(String key, CacheApi.ReadMode mode)
{
    HttpWebRequest request = WebRequest.CreateHttp(BaseUrl + key);
request.Method = StringTable.Get(-1799261414);
    CancellationTokenSource cancelSource = new CancellationTokenSource();

    Task<SharedResource<ArraySegment<Byte>>> responseTask = ReadResponseAsync(request, cancelSource.Token);
    await TaskExtensions.ToAwaitable(Task.WhenAny(Task.Delay(TimeoutMs), responseTask));
    if (responseTask.IsCompleted)
        return await responseTask;

    // The response task can still finish after cancellation, so a background continuation awaits
    // it and disposes any late result, ignoring IOException.
    cancelSource.Cancel();
    AsyncBridge.RunOnPool(async delegate
    {
        try
        {
            (await TaskExtensions.ToAwaitable(responseTask)).Dispose();
        }
        catch (IOException) {}
    });
    throw new IOException();
}

/// <summary>
/// Copies the whole body into one pooled array on the pool; OperationCanceledException and
/// IOException pass through unchanged, and any other failure is wrapped in an IOException.
/// </summary>
private Task<SharedResource<ArraySegment<Byte>>> ReadResponseAsync(HttpWebRequest request, CancellationToken cancelToken)
{
    return AsyncBridge.RunOnPool<SharedResource<ArraySegment<Byte>>>(async () =>
    {
    try
    {
        using (var response = await TaskExtensions.ToAwaitable(request.GetResponseAsync()))
        {
            cancelToken.ThrowIfCancellationRequested();
            using (var responseStream = response.GetResponseStream())
            {
                cancelToken.ThrowIfCancellationRequested();
                var item = Pool.Acquire();
                byte[] buffer = item.Resource.Array;
                // A MemoryStream built over an existing array cannot grow, so a body longer than
                // the pooled buffer makes the copy fail.
                var bufferStream = new MemoryStream(buffer);
                try
                {
                    await TaskExtensions.ToAwaitable(responseStream.CopyToAsync(bufferStream, buffer.Length, cancelToken));

                    cancelToken.ThrowIfCancellationRequested();
                    // Position is the number of bytes written, so a 300-byte body in a 4096-byte
                    // array gives a segment of length 300.
                    item.Resource = new ArraySegment<Byte>(buffer, 0, (Int32) bufferStream.Position);
                    return item;
                }
                catch (Exception)
                {
                    // The caller never receives the item, so it is disposed here before
                    // rethrowing.
                    item.Dispose();
                    throw;
                }
            }
        }
    }
    catch (OperationCanceledException)
    {
        throw;
    }
    catch (IOException)
    {
        throw;
    }
    catch (Exception innerException)
    {
        throw new IOException(string.Empty, innerException);
    }
    });
}


/// <summary>
/// Each item needs no further work, so this returns a completed task at once.
/// </summary>
public override Task ProcessAsync(SharedResource<ArraySegment<Byte>> item, String key) => TaskExtensions.CompletedTrue;}
