using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class ChainTests
{
    // A source that notes what it is asked for and answers with the bytes Answer gives.
    sealed class Source<TKey> : AbstractRequestHandler<ArraySegment<byte>, TKey>
    {
        public readonly List<(TKey Key, ReadMode Mode)> Asked = new List<(TKey, ReadMode)>();
        public Func<TKey, Task<byte[]>> Answer;
        public override async Task<SharedResource<ArraySegment<byte>>> HandleAsync(TKey key, ReadMode mode)
        {
            lock (Asked) Asked.Add((key, mode));
            return new SharedResource<ArraySegment<byte>> { Resource = new ArraySegment<byte>(await Answer(key)) };
        }
        public override Task ProcessAsync(SharedResource<ArraySegment<byte>> result, TKey key) => Task.CompletedTask;
        public List<TKey> Keys() { lock (Asked) return Asked.Select(a => a.Key).ToList(); }
    }

    [Fact]
    public async Task TheQueryPrefetchesItsOffsetAheadAndTakesCachedPanelsWithoutWaiting()
    {
        var gate = new TaskCompletionSource<bool>();
        // Key 3 waits on the gate, so the prefetch that follows the first read stays stuck there
        // while the test reads key 1.
        var source = new Source<int> { Answer = async key => { if (key == 3) await gate.Task; return new[] { (byte)key }; } };
        var query = new BatchedQuery<ArraySegment<byte>>
        {
            BatchSize = 3,
            Inner = new ChainedAsyncLoader<ArraySegment<byte>, int> { Sink = new IBatchFetcher<ArraySegment<byte>, int>(14), Source = source }
        };
        // With BatchSize 3, reading key 0 starts background fetches for 1 to 3, and reading 1
        // later moves the window on to 4.
        Assert.Equal(0, (await query.HandleAsync(0, default)).Resource[0]);
        Assert.True(SpinWait.SpinUntil(() => source.Keys().Contains(3), 5000));
        Task<SharedResource<ArraySegment<byte>>> cached = query.HandleAsync(1, default); // while the prefetch hangs on 3
        // Key 1 is already in the sink, so this read must finish while key 3 still hangs.
        Assert.Same(cached, await Task.WhenAny(cached, Task.Delay(3000)));
        Assert.Equal(1, cached.Result.Resource[0]);
        gate.SetResult(true);
        Assert.True(SpinWait.SpinUntil(() => source.Keys().Contains(4), 5000));
        Thread.Sleep(300);
        // Each key was asked exactly once and nothing past 4 was asked.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, source.Keys().OrderBy(key => key));
        (await query.HandleAsync(1, CacheApi.ReadMode.Refresh)).Dispose();
        // Refresh goes past the sink to the source, hence a second request for key 1.
        Assert.Equal(2, source.Keys().Count(key => key == 1));

        // A sink of two entries, so storing the third drops the oldest.
        var memory = new IBatchFetcher<IDisposable, int>(2);
        var streams = new[] { new MemoryStream(), new MemoryStream(), new MemoryStream() };
        for (int i = 0; i < 3; i++)
            using (var entry = new SharedResource<IDisposable> { Resource = streams[i] })
                await memory.ProcessAsync(entry, i);
        await Assert.ThrowsAsync<IOException>(() => memory.HandleAsync(0, default));
        // Dropping entry 0 disposed its stream, while entry 1 stays open.
        Assert.Equal((false, true), (streams[0].CanRead, streams[1].CanRead));
        Assert.Same(streams[2], (await memory.HandleAsync(2, default)).Resource);
    }

    [Fact]
    public async Task PanelsAreDecryptedAndDecodedAndBytesThatAreNoPictureRetryOnlyWhenCached()
    {
        // The 14-byte file header, the 40-byte info header and 8 bytes of pixels make 62: a row of
        // 2 pixels x 3 bytes is 6, padded to a multiple of 4. The pixels stay zero.
        var picture = new byte[62]; // a 24-bit BMP, 2 x 1
        var bmp = new BinaryWriter(new MemoryStream(picture));
        bmp.Write((byte)'B'); bmp.Write((byte)'M'); bmp.Write(62); bmp.Write(0); bmp.Write(54);
        bmp.Write(40); bmp.Write(2); bmp.Write(1); bmp.Write((short)1); bmp.Write((short)24); bmp.Write(0); bmp.Write(8);
        var encryptor = new AesEncryptor();
        // Packet below gets the same passcode, so the panel decrypts back to this bitmap.
        encryptor.SetPasscode(StringTable.Get(-1799262104));
        encryptor.DeriveBlockKey(picture.Length);
        var encrypted = new Writer();
        await encryptor.Encrypt(new Reader { From = new MemoryStream(picture) }, encrypted, CancellationToken.None);
        Assert.NotEqual(picture, encrypted.To.ToArray());

        // Every key but "panel" gets three bytes that decode to no picture.
        var source = new Source<string> { Answer = key => Task.FromResult(key == "panel" ? encrypted.To.ToArray() : new byte[] { 1, 2, 3 }) };
        var panels = new BitmapRequestHandler<string> { Source = new Packet<string>(StringTable.Get(-1799262104), source) };
        using (var panel = await panels.HandleAsync("panel", default))
            Assert.Equal(2, ((Android.Graphics.Bitmap)panel.Resource).Width);
        Task<SharedResource<IDisposable>> cached = panels.HandleAsync("cached", CacheApi.ReadMode.Cached);
        Assert.Same(cached, await Task.WhenAny(cached, Task.Delay(5000)));
        await Assert.ThrowsAsync<IOException>(() => cached);
        await Assert.ThrowsAsync<IOException>(() => panels.HandleAsync("prefetched", CacheApi.ReadMode.Prefetch));
        // The Cached read of bad bytes was asked again with Refresh before failing, while the
        // Prefetch read failed with no second request.
        Assert.Equal(new[] { CacheApi.ReadMode.Default, CacheApi.ReadMode.Cached, CacheApi.ReadMode.Refresh, CacheApi.ReadMode.Prefetch },
            source.Asked.Select(a => a.Mode));
    }

    sealed class Reader : AsyncReader
    {
        public MemoryStream From;
        public override Task<int> ReadAsync(ArraySegment<byte> b, CancellationToken t) => From.ReadAsync(b.Array, b.Offset, b.Count, t);
    }

    sealed class Writer : AsyncWriter
    {
        public readonly MemoryStream To = new MemoryStream();
        protected override Task WriteSegmentAsync(ArraySegment<byte> s, CancellationToken t) => To.WriteAsync(s.Array, s.Offset, s.Count, t);
        protected override Task FlushCoreAsync(CancellationToken t) => Task.CompletedTask;
    }

    [Fact]
    public async Task TheDiskCacheWritesUnderTheCacheFolderAndDeletesWhatItCannotRead()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("PageAcceuil");
            string cache = MainActivity2.Current().CacheDir.Path;
            var pool = new ByteSegmentProvider(8);
            var store = new FileCacheStore { Pool = pool };
            // Only the segment's three bytes (offset 1, count 3) reach the file, not the whole
            // array.
            await store.ProcessAsync(new SharedResource<ArraySegment<byte>> { Resource = new ArraySegment<byte>(new byte[] { 9, 1, 2, 3, 9 }, 1, 3) }, "fr3-kept");
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(cache, "fr3-kept")));
            byte[] buffer;
            using (var kept = await store.HandleAsync("fr3-kept", default))
            {
                Assert.Equal(new byte[] { 1, 2, 3 }, kept.Resource.ToArray());
                // The buffer goes back to the pool when the read result is disposed.
                buffer = kept.Resource.Array;
            }
            await Assert.ThrowsAnyAsync<IOException>(() => store.HandleAsync("fr3-none", default));
            // Nine bytes exceed the pool's 8-byte buffer, so the read must fail and delete the
            // file.
            File.WriteAllBytes(Path.Combine(cache, "fr3-big"), new byte[9]); // more than the buffer holds
            await Assert.ThrowsAnyAsync<IOException>(() => store.HandleAsync("fr3-big", default));
            Assert.False(File.Exists(Path.Combine(cache, "fr3-big")));
            Assert.Same(buffer, pool.Acquire().Resource.Array); // neither failed read kept it
        }
    }

    [Fact]
    public async Task ARequestWithNoAnswerTimesOutAsAnIOException()
    {
        // Port 0 lets the system pick a free port. The listener accepts but never answers.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        // The default proxy is process-wide: cleared so the request goes straight to the listener,
        // and restored in finally.
        WebRequest.DefaultWebProxy = null;
        try
        {
            Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
            var http = new HttpResourceHandler { Pool = new ByteSegmentProvider(64), BaseUrl = "http://" + listener.LocalEndpoint + "/", TimeoutMs = 300 };
            var clock = Stopwatch.StartNew();
            await Assert.ThrowsAsync<IOException>(() => http.HandleAsync("fr3-none", default));
            // No sooner than the 300 ms timeout less some slack, and well short of hanging.
            Assert.InRange(clock.ElapsedMilliseconds, 250, 5000);
            Assert.Same(accepted, await Task.WhenAny(accepted, Task.Delay(5000))); // it did reach the listener
            accepted.Result.Dispose();
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
            listener.Stop();
        }
    }

    [Fact]
    public void ThePoolHandsOutAReleasedBufferAgainButNeverOneStillHeld()
    {
        var pool = new ByteSegmentProvider(8);
        SharedResource<ArraySegment<byte>> first = pool.Acquire(), second = pool.Acquire();
        Assert.NotSame(first.Resource.Array, second.Resource.Array);
        // Two references now, so one Dispose must not return the buffer to the pool yet.
        first.AddReference();
        first.Dispose();
        SharedResource<ArraySegment<byte>> third = pool.Acquire();
        Assert.NotSame(first, third);
        Assert.NotSame(second, third);
        first.Dispose();
        // The second Dispose drops the last reference, and the same object comes back from the
        // pool.
        Assert.Same(first, pool.Acquire());

        var shared = new SharedResource<ArraySegment<byte>>();
        // From four threads, 400,000 adds and 400,000 disposes must leave the count at the one
        // reference a new resource starts with. A lost update would show here.
        Parallel.For(0, 4, t => { for (int i = 0; i < 100000; i++) shared.AddReference(); });
        Parallel.For(0, 4, t => { for (int i = 0; i < 100000; i++) shared.Dispose(); });
        Assert.False(shared.IsUnreferenced());
        shared.Dispose();
        Assert.True(shared.IsUnreferenced());
    }
}
