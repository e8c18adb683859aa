/*
 * Defines an abstract asynchronous byte source. Subclasses supply one segment-based ReadAsync, and
 * every other read helper calls it. The ReadSegmentAsync overloads turn the returned count into a
 * segment over the caller's array, while ReadExactAsync and ReadBytesAsync require a single read
 * to fill the whole buffer. CopyToAsync pumps chunks into an AsyncWriter. AsStream wraps the
 * reader in a read-only, non-seekable Stream whose synchronous, task-based and Begin/End reads all
 * route back to the same ReadAsync.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

public abstract class AsyncReader
{
	/// <summary>
	/// Size of the chunk CopyToAsync allocates once and reuses; a read returning fewer bytes than
	/// this ends the copy.
	/// </summary>
	private const int CopyBufferSize = 95232;

	/// <summary>
	/// One-byte scratch array reused by every ReadByteAsync call, so no array is allocated per
	/// byte.
	/// </summary>
	private readonly byte[] _buffer = new byte[1];

	public abstract Task<int> ReadAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken);

	/// <summary>
	/// Array and offset are captured before the await, so the result starts where the input did;
	/// offset 4 with 10 bytes read yields a segment covering indexes 4 to 13.
	/// </summary>
	public async Task<ArraySegment<byte>> ReadSegmentAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken)
	{
		var array = buffer.Array;
		var offset = buffer.Offset;
		var count = await ReadAsync(buffer, cancellationToken);

		return new ArraySegment<byte>(array, offset, count);
	}

	public Task<ArraySegment<byte>> ReadSegmentAsync(byte[] buffer, CancellationToken cancellationToken)
	{
		return ReadSegmentAsync(new ArraySegment<byte>(buffer, 0, buffer.Length), cancellationToken);
	}

	public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
	{
		return ReadAsync(new ArraySegment<byte>(buffer, offset, count), token);
	}

	/// <summary>
	/// Allocates a new array of size bytes on each call; the returned segment may be shorter than
	/// size.
	/// </summary>
	public Task<ArraySegment<byte>> ReadSegmentAsync(int size, CancellationToken cancellationToken)
	{
		var buffer = new byte[size];
		return ReadSegmentAsync(buffer, cancellationToken);
	}

	public virtual Task FlushAsync(CancellationToken cancellationToken)
	{
		return Task.FromResult(0);
	}

	public async Task<byte[]> ReadBytesAsync(int size, CancellationToken cancellationToken)
	{
		var buffer = new byte[size];
		await ReadExactAsync(buffer, cancellationToken);
		return buffer;
	}

	/// <summary>
	/// Issues exactly one ReadAsync over the whole buffer and throws IOException if it returns
	/// fewer than buffer.Length bytes, including a zero-byte read.
	/// </summary>
	public async Task ReadExactAsync(byte[] buffer, CancellationToken cancellationToken)
	{
		if (await ReadAsync(new ArraySegment<byte>(buffer), cancellationToken) < buffer.Length)
			throw new IOException();
	}

	public async Task<byte> ReadByteAsync(CancellationToken cancellationToken)
	{
		await ReadExactAsync(_buffer, cancellationToken);
		return _buffer[0];
	}

	public virtual Stream AsStream()
	{
		return new ReaderStream(this);
	}

	/// <summary>
	/// The loop continues only while each read fills the buffer completely. The first short read is
	/// still written before the loop ends, so a final zero-byte read writes an empty segment.
	/// </summary>
	public async Task CopyToAsync(AsyncWriter writer, CancellationToken cancellationToken)
	{
		var buffer = new byte[CopyBufferSize];
		ArraySegment<byte> segment;

		do
		{
			segment = await ReadSegmentAsync(buffer, cancellationToken);
			await writer.WriteAsync(segment, cancellationToken);
		}
		while (segment.Count >= CopyBufferSize);
	}

	private sealed class ReaderStream : Stream
	{
		private readonly AsyncReader _innerstream;

		public ReaderStream(AsyncReader stream)
		{
			_innerstream = stream;
		}

		public override bool CanRead => true;
		public override bool CanSeek => false;
		public override bool CanWrite => false;

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public override long Length => throw new NotSupportedException();
		public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }


		/// <summary>
		/// Blocks the calling thread until the asynchronous read finishes, with no cancellation.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			return _innerstream.ReadAsync(buffer, offset, count, default).GetAwaiter().GetResult();
		}


		public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			return _innerstream.ReadAsync(buffer, offset, count, cancellationToken);
		}

		/// <summary>
		/// The read starts at once, and AsyncReadResult adapts its task to the Begin/End pattern.
		/// </summary>
		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			var inner = _innerstream.ReadAsync(buffer, offset, count, default);

			return new AsyncReadResult(state, callback, inner);
		}
		public override int EndRead(IAsyncResult asyncResult)
		{
			return ((AsyncReadResult)asyncResult).GetResult();
		}

		/// <summary>
		/// Adapts a Task&lt;int&gt; to IAsyncResult. An already-finished task is reported as
		/// completed synchronously, with the handle set and the callback run inline. Otherwise an
		/// async lambda awaits the task, then marks it complete, runs the callback and sets the
		/// handle, in that order.
		/// </summary>
		private sealed class AsyncReadResult : IAsyncResult
		{
			private readonly object _asyncState;
			readonly Task<int> _task;
			IOException _exception;
			public readonly ManualResetEvent _signal;

			readonly bool _hasCompleted;
			bool _completed;

			public AsyncReadResult(object state, AsyncCallback callback, Task<int> task)
			{
				_asyncState = state;
				_task = task;
				_hasCompleted = _task.IsCompleted;
				_signal = new ManualResetEvent(_hasCompleted);
				if (_hasCompleted)
				{
					HasCompleted(true);
					callback?.Invoke(this);
					return;
				}

				Func<Task> waiter = async () =>
				{
					try
					{
						await _task;
					}
					catch (IOException ex)
					{
						_exception = ex;
					}
					catch (Exception)
					{
					}

					HasCompleted(true);
					callback?.Invoke(this);
					_signal.Set();
				};
				waiter();
			}
			public object AsyncState => _asyncState;

			/// <summary>
			/// Returns the byte count or rethrows the task's fault to the EndRead caller.
			/// </summary>
			public int GetResult()
			{
				return _task.GetAwaiter().GetResult();
			}

			public WaitHandle AsyncWaitHandle => _signal;

			public bool CompletedSynchronously => _hasCompleted;

			public bool IsCompleted => _completed;

			private void HasCompleted(bool completed)
			{
				_completed = completed;
			}
		}


		/// <summary>
		/// Seeking, resizing and writing throw, matching CanSeek and CanWrite returning false.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}


		public override void Flush()
		{
			throw new NotSupportedException();
		}
	}
}
