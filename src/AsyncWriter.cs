/*
 * AsyncWriter turns byte writes of several shapes (a segment, an array range, a whole array or a
 * single byte) into calls to one subclass hook, WriteSegmentAsync. It records whether anything was
 * written since the last flush, so FlushPendingAsync calls FlushCoreAsync only when needed.
 * CreateStream wraps the writer in a write-only, non-seekable Stream whose async, blocking and
 * Begin/End members all forward to the writer. WriteAsyncResult adapts the writer's Task to the
 * IAsyncResult pattern used by BeginWrite and EndWrite.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

public abstract partial class AsyncWriter
{
    /// <summary>
    /// Set by any non-empty write and cleared by FlushPendingAsync, so a flush with no write since
    /// the previous one never reaches FlushCoreAsync.
    /// </summary>
    private bool _hasPendingWrites;

    /// <summary>
    /// One array reused by WriteAsync(byte) to avoid allocating per call; each call overwrites its
    /// only element.
    /// </summary>
    private readonly byte[] _singleByteBuffer = new byte[1];

    /// <summary>
    /// Only reached from WriteAsync(ArraySegment), and only with Count greater than zero.
    /// </summary>
    protected abstract Task WriteSegmentAsync(ArraySegment<byte> segment, CancellationToken cancellationToken);

    /// <summary>
    /// Only reached from FlushPendingAsync, and only after at least one non-empty write since the
    /// last flush.
    /// </summary>
    protected abstract Task FlushCoreAsync(CancellationToken cancellationToken);

    protected AsyncWriter()
    {
    }

    public Task WriteAsync(ArraySegment<byte> segment, CancellationToken cancellationToken)
    {
        // An empty segment skips the subclass and leaves the pending flag alone, so writing 0
        // bytes right after a flush keeps the next flush a no-op.
        if (segment.Count > 0)
        {
            _hasPendingWrites = true;
            return WriteSegmentAsync(segment, cancellationToken);
        }
        return TaskExtensions.CompletedTrue;
    }

    public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        // The ArraySegment constructor checks the arguments, so a null buffer or an offset/count
        // outside the array throws here before any subclass code runs.
        return WriteAsync(new ArraySegment<byte>(buffer, offset, count), cancellationToken);
    }

    public Task FlushPendingAsync(CancellationToken cancellationToken)
    {
        if (_hasPendingWrites)
        {
            // Cleared before FlushCoreAsync starts, so a second call with no write in between
            // returns at once even while the first flush is still running.
            _hasPendingWrites = false;
            return FlushCoreAsync(cancellationToken);
        }
        return TaskExtensions.CompletedTrue;
    }

    public Task WriteAsync(byte[] buffer, CancellationToken cancellationToken)
    {
        return WriteAsync(buffer, 0, buffer.Length, cancellationToken);
    }

    public Task WriteAsync(byte value, CancellationToken cancellationToken)
    {
        _singleByteBuffer[0] = value;
        return WriteAsync(_singleByteBuffer, 0, 1, cancellationToken);
    }

    /// <summary>
    /// Each call returns a new stream object over the same writer.
    /// </summary>
    public virtual Stream CreateStream()
    {
        return new WriterStream(this);
    }

    /// <summary>
    /// By default, flushing the writer only flushes what is pending.
    /// </summary>
    public virtual Task FlushAsync(CancellationToken cancellationToken)
    {
        return FlushPendingAsync(cancellationToken);
    }

    private sealed partial class WriterStream : Stream
    {
        private readonly AsyncWriter _writer;

        public WriterStream(AsyncWriter writer)
        {
            _writer = writer;
        }

        public override bool CanRead => false;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        /// <summary>
        /// Length and Position throw because the stream cannot seek.
        /// </summary>
        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override Task FlushAsync(CancellationToken cancellationToken)
        {
            return _writer.FlushPendingAsync(cancellationToken);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return _writer.WriteAsync(buffer, offset, count, cancellationToken);
        }

        /// <summary>
        /// Blocks the calling thread until the pending flush task finishes.
        /// </summary>
        public override void Flush()
        {
            TaskExtensions.Wait(_writer.FlushPendingAsync(default(CancellationToken)));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// The write starts right away; the result object only watches the returned task.
        /// </summary>
        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return new WriteAsyncResult(state, callback, _writer.WriteAsync(buffer, offset, count, default(CancellationToken)));
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            ((WriteAsyncResult)asyncResult).End();
        }

        /// <summary>
        /// Blocks the calling thread until the writer's task finishes.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            TaskExtensions.Wait(_writer.WriteAsync(buffer, offset, count, CancellationToken.None));
        }

        private sealed partial class WriteAsyncResult : IAsyncResult
        {
            private readonly object _asyncState;

            private readonly Task _task;

            private IOException _exception;

            public readonly ManualResetEvent CompletionEvent;

            private readonly bool _completedSynchronously;

            private bool _isCompleted;

            public object AsyncState => _asyncState;

            public WaitHandle AsyncWaitHandle => CompletionEvent;

            public bool CompletedSynchronously => _completedSynchronously;

            public bool IsCompleted => _isCompleted;

            public WriteAsyncResult(object state, AsyncCallback callback, Task task)
            {
                _task = task;
                _asyncState = state;
                // True only if the task had already finished by now; then the event starts
                // signaled, and the callback runs on the calling thread before BeginWrite returns.
                _completedSynchronously = _task.IsCompleted;
                CompletionEvent = new ManualResetEvent(_completedSynchronously);
                if (_completedSynchronously)
                {
                    SetCompleted(value: true);
                    callback?.Invoke(this);
                }
                else
                {
                    // Otherwise an async lambda is started that awaits the task; an IOException is
                    // stored in _exception and any other exception is caught and dropped here.
                    new Func<Task>(async () =>
                    {
                        try
                        {
                            await TaskExtensions.ToAwaitable(_task);
                        }
                        catch (IOException ex)
                        {
                            _exception = ex;
                        }
                        catch (Exception)
                        {
                        }
                        // IsCompleted is set before the callback, and the event is signaled only
                        // after the callback returns, so a thread waiting on AsyncWaitHandle wakes
                        // after the callback.
                        SetCompleted(value: true);
                        callback?.Invoke(this);
                        CompletionEvent.Set();
                    })();
                }
            }

            private void SetCompleted(bool value)
            {
                _isCompleted = value;
            }

            /// <summary>
            /// Waits on the task itself rather than on CompletionEvent, so End does not depend on
            /// the callback finishing.
            /// </summary>
            public void End()
            {
                TaskExtensions.Wait(_task);
            }
        }
    }
}
