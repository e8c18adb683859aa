/*
 * Tests byte reader and writer helpers, their Stream adapters, passcode-keyed XOR encryption, the
 * picture and size-capping views, and tap actions. Two nested fakes stand in for the abstract
 * reader and writer: each can wait a set delay or throw a cancellation before touching an
 * in-memory stream, and the writer counts segment writes and flushes. The tests use these switches
 * to force synchronous, delayed and cancelled Begin/End calls. The last test drives an emulator
 * and reads the hourglass state to see when tap tasks finish.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using net.obrenor.Ext;
using net.obrenor.Gui;
using Xamarin.Forms;
using Xunit;

public class StreamAndViewTests
{
    /// <summary>
    /// Shared token for every call that the tests never expect to cancel.
    /// </summary>
    static readonly CancellationToken No = CancellationToken.None;

    [Fact]
    public async Task ReadersAndWritersMoveBytesAndEncryptionRoundTrips()
    {
        var reader = new Reader(Bytes("abcdef"));
        Assert.Equal("abc", Text(await reader.ReadBytesAsync(3, No)));
        Assert.Equal((byte)'d', await reader.ReadByteAsync(No));
        // Asks for up to 10 bytes when only two remain, so the segment holds just "ef"; the next
        // single-byte read at the end must throw.
        Assert.Equal("ef", Text((await reader.ReadSegmentAsync(10, No)).ToArray()));
        await Assert.ThrowsAsync<IOException>(() => reader.ReadByteAsync(No));

        var writer = new Writer();
        // A zero-length write followed by a flush with nothing pending must reach neither counter.
        await writer.WriteAsync(new byte[1], 0, 0, No);
        await writer.FlushAsync(No);
        Assert.Equal(0, writer.Writes + writer.Flushes);
        await writer.WriteAsync((byte)'x', No);
        await writer.WriteAsync(Bytes("yz"), No);
        await writer.FlushAsync(No);
        await writer.FlushPendingAsync(No);
        Assert.Equal("xyz", Text(writer.Target.ToArray()));
        // The second flush call finds nothing new, so only one flush reaches the writer.
        Assert.Equal(1, writer.Flushes);

        var plain = new byte[2 * 95232 + 5];
        new Random(7).NextBytes(plain);
        var copy = new Writer();
        await new Reader(plain).CopyToAsync(copy, No);
        Assert.Equal(plain, copy.Target.ToArray());
        // For this length, copying is expected to issue exactly three segment writes.
        Assert.Equal(3, copy.Writes);

        var aes = new AesEncryptor();
        aes.SetPasscode("DorneLix-cases-3");
        aes.DeriveBlockKey(plain.Length);
        var cipher = new Writer();
        await aes.Encrypt(new Reader(plain), cipher, No);
        byte[] data = cipher.Target.ToArray(), wrong = data.ToArray();
        Assert.NotEqual(plain, data);
        // A key derived for a different length must not undo the cipher; deriving it again for the
        // true length restores the plain bytes.
        aes.DeriveBlockKey(plain.Length + 1);
        aes.XorInPlace(wrong);
        Assert.NotEqual(plain, wrong);
        aes.DeriveBlockKey(plain.Length);
        aes.XorInPlace(data);
        Assert.Equal(plain, data);
    }

    [Fact]
    public async Task StreamsReadWriteAndCompleteBeginCalls()
    {
        Stream input = new Reader(Bytes("hello")).AsStream();
        var buffer = new byte[4];
        // Fills buffer[1..2] with "he", then the async read puts "l" in buffer[3], and BeginRead
        // returns the last two bytes "lo" into buffer[0..1], leaving "loel".
        Assert.Equal(2, input.Read(buffer, 1, 2));
        Assert.Equal(1, await input.ReadAsync(buffer, 3, 1));
        IAsyncResult called = null, read = input.BeginRead(buffer, 0, 4, r => called = r, null);
        // With data ready and no delay, the call completes inline and hands the same result to the
        // callback.
        Assert.True(read == called && read.CompletedSynchronously && read.IsCompleted);
        Assert.Equal(2, input.EndRead(read));
        Assert.Equal("loel", Text(buffer));

        // A 30 ms delay forces the read to finish after BeginRead returns, so completion is seen
        // through the callback and the wait handle.
        input = new Reader(Bytes("late")) { Delay = 30 }.AsStream();
        var done = new SemaphoreSlim(0);
        read = input.BeginRead(buffer, 0, 4, r => done.Release(), null);
        Assert.False(read.CompletedSynchronously);
        Assert.True(done.Wait(5000) && read.AsyncWaitHandle.WaitOne(5000));
        Assert.Equal(4, input.EndRead(read));
        Assert.Equal("late", Text(buffer));
        input.Dispose();

        var cancelled = new Reader(Bytes("late")) { Delay = 30, Cancel = true }.AsStream();
        read = cancelled.BeginRead(buffer, 0, 4, r => done.Release(), null);
        // The same semaphore serves every asynchronous call; each Wait consumes exactly one
        // callback's release.
        Assert.True(done.Wait(5000) && read.IsCompleted && read.AsyncWaitHandle.WaitOne(5000));
        Assert.ThrowsAny<OperationCanceledException>(() => cancelled.EndRead(read));

        var writer = new Writer();
        Stream output = writer.CreateStream();
        output.Write(Bytes("ab"), 0, 2);
        // Writes only "c", the middle byte of "xcx".
        await output.WriteAsync(Bytes("xcx"), 1, 1);
        output.Flush();
        await output.FlushAsync();
        // Flush and FlushAsync with one batch of pending bytes count as a single flush.
        Assert.Equal(1, writer.Flushes);
        writer.Delay = 30;
        IAsyncResult write = output.BeginWrite(Bytes("d"), 0, 1, r => done.Release(), null);
        Assert.False(write.CompletedSynchronously);
        Assert.True(done.Wait(5000) && write.IsCompleted);
        output.EndWrite(write);
        writer.Delay = 0;
        write = output.BeginWrite(Bytes("e"), 0, 1, r => done.Release(), null);
        // Without delay the write completes inline, so the callback has already released the
        // semaphore and Wait(0) succeeds.
        Assert.True(write.CompletedSynchronously && done.Wait(0));
        output.EndWrite(write);
        Assert.Equal("abcde", Text(writer.Target.ToArray()));
        writer.Delay = 30;
        writer.Cancel = true;
        write = output.BeginWrite(Bytes("f"), 0, 1, r => done.Release(), null);
        Assert.True(done.Wait(5000) && write.IsCompleted && write.AsyncWaitHandle.WaitOne(5000));
        Assert.ThrowsAny<OperationCanceledException>(() => output.EndWrite(write));
        output.Dispose();
    }

    [Fact]
    public void PictureViewKeepsItsBitmapsAspectWithinTheMaximumSize()
    {
        // The 40x20 bitmap gives a 2:1 aspect ratio for every size check below.
        Bitmap bitmap = BitmapFactory.DecodeStream(new MemoryStream(Bmp(40, 20)));
        var picture = new PictureView();
        picture.cControleNatif = new NativePictureView(null) { cViewManagee_pv = picture };
        int invalidated = 0;
        picture.MeasureInvalidated += (s, e) => invalidated++;
        // With no bitmap shown the view requests nothing.
        Assert.Equal("0x0", Measured(picture, 400, 100));

        picture.affiche(bitmap, PictureView.AutoDisposeMode.No);
        Assert.Equal(1, invalidated);
        // For 400x100 the height limits the size, giving 200x100; for 100x400 the width limits it,
        // giving 100x50; a zero bound gives 0x0.
        Assert.Equal("200x100", Measured(picture, 400, 100));
        Assert.Equal("100x50", Measured(picture, 100, 400));
        Assert.Equal("0x0", Measured(picture, 0, 100));
        Assert.Equal("0x0", Measured(picture, 100, 0));

        var box = new ViewTailleMax();
        Assert.Equal("0x0", Measured(box, 400, 400));
        box.Content = picture;
        Assert.Equal("400x200", Measured(box, 400, 400));
        box.cTailleMaxX_f64 = 100;
        // With a 100 cap on X the 2:1 picture becomes 100x50; adding a 30 cap on Y shrinks it
        // further to 60x30.
        Assert.Equal("100x50", Measured(box, 400, 400));
        box.cTailleMaxY_f64 = 30;
        Assert.Equal("60x30", Measured(box, 400, 400));

        picture.Dispose();
        // With AutoDisposeMode.No, disposing the view leaves the bitmap usable; DOT_NET_IMAGE
        // recycles it on dispose.
        Assert.False(bitmap.IsRecycled);
        picture.affiche(bitmap, PictureView.AutoDisposeMode.DOT_NET_IMAGE);
        picture.Dispose();
        Assert.True(bitmap.IsRecycled);
        // Each affiche call raises MeasureInvalidated once.
        Assert.Equal(2, invalidated);
    }

    [Fact]
    public void OnTapRunsItsActionThroughThePageNavigatorOnceSet()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("PageAcceuil");
            emulator.Phone.See("hourglass: off");
            int runs = 0;
            TaskCompletionSource<bool> work = new TaskCompletionSource<bool>(), other = new TaskCompletionSource<bool>();
            Label action = new Label(), later = new Label(), second = new Label();
            var picture = new PictureView { cOnTapped_a = () => runs++ };
            emulator.Phone.Invoke(() =>
            {
                action.SetcOnTap((Action)(() => runs++));
                later.SetcOnTap((Func<Task>)(() => work.Task));
                second.SetcOnTap((Func<Task>)(() => other.Task));
                // A label takes only one tap action; a second assignment throws and leaves its
                // single gesture recognizer in place.
                Assert.Throws<Exception>(() => action.SetcOnTap((Action)(() => { })));
                new PictureViewRenderer().SetElement(picture);
                new PictureViewRenderer().SetElement(picture);
                foreach (View view in new View[] { action, later, second, picture })
                    foreach (TapGestureRecognizer tap in view.GestureRecognizers) tap.SendTapped(view);
            });
            // Two runs mean the plain label action and the picture action each ran once, even
            // though two renderers were given the picture.
            Assert.Equal(2, runs);
            Assert.Single(action.GestureRecognizers);
            // The task-returning actions are still pending, so the hourglass shows.
            emulator.Phone.See("hourglass: on");
            work.SetResult(true);
            emulator.Phone.Invoke(() => { }); // after the first action's end
            // The second task is still pending, so the hourglass stays on until it ends.
            emulator.Phone.See("hourglass: on");
            other.SetResult(true);
            emulator.Phone.See("hourglass: off");
        }
    }

    static byte[] Bytes(string text) => Encoding.ASCII.GetBytes(text);
    static string Text(byte[] bytes) => Encoding.ASCII.GetString(bytes);
    /// <summary>
    /// Returns the requested size as "WxH", for example "200x100".
    /// </summary>
    static string Measured(VisualElement view, double width, double height) => view.Measure(width, height).Request.ToString();

    static byte[] Bmp(int width, int height)
    {
        // Rows of 24-bit pixels are padded to a multiple of four bytes: width 40 gives 120, width
        // 41 gives (123+3)&~3 = 124.
        int row = (width * 3 + 3) & ~3;
        // All pixel bytes stay 0xff (white); the header writes below overwrite only the first 54
        // bytes.
        var bmp = Enumerable.Repeat((byte)0xff, 54 + row * height).ToArray();
        var w = new BinaryWriter(new MemoryStream(bmp));
        // The 14-byte file header: "BM" as little-endian 0x4d42, total file size, a reserved zero
        // and the pixel data offset of 54.
        w.Write((short)0x4d42); w.Write(bmp.Length); w.Write(0); w.Write(54);
        // The 40-byte info header: width, positive height (bottom-up rows), one plane and 24 bits
        // per pixel; the 24 zero bytes cover the remaining fields.
        w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24); w.Write(new byte[24]);
        return bmp;
    }

    sealed class Reader : AsyncReader
    {
        readonly MemoryStream source;
        public int Delay;
        public bool Cancel;
        public Reader(byte[] data) { source = new MemoryStream(data); }
        public override async Task<int> ReadAsync(ArraySegment<byte> buffer, CancellationToken token)
        {
            // Waits before checking Cancel, so a delayed read finishes after BeginRead returns and
            // then throws when cancellation is set.
            await Task.Delay(Delay);
            if (Cancel) throw new OperationCanceledException();
            return source.Read(buffer.Array, buffer.Offset, buffer.Count);
        }
    }

    sealed class Writer : AsyncWriter
    {
        public readonly MemoryStream Target = new MemoryStream();
        public int Writes, Flushes, Delay;
        public bool Cancel;
        protected override async Task WriteSegmentAsync(ArraySegment<byte> segment, CancellationToken token)
        {
            await Task.Delay(Delay);
            if (Cancel) throw new OperationCanceledException();
            Writes++;
            Target.Write(segment.Array, segment.Offset, segment.Count);
        }
        /// <summary>
        /// Only counts the call; the bytes are already in Target.
        /// </summary>
        protected override Task FlushCoreAsync(CancellationToken token) { Flushes++; return Task.CompletedTask; }
    }
}
