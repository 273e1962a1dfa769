/*
 * Stream decorator that forwards each read, write, seek and length call to an inner stream and, on
 * disposal, closes that stream unless told to leave it open. Clearing the inner reference marks
 * the wrapper as disposed, so from then on GetInner throws ObjectDisposedException, and so does
 * every member that goes through it. Whether the inner stream supports asynchronous reads and
 * writes is captured once, at construction, and is reported through the two async interfaces.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	internal class StreamWrapper : StreamBase, IAsyncByteSource, IAsyncWriter
	{
		private readonly bool leaveOpen;

		/// <summary>
		/// This is null once the wrapper is disposed. Members reach the stream through GetInner so
		/// that the disposed state is checked in one place.
		/// </summary>
		private Stream inner;

		private readonly bool innerCanReadAsync;

		private readonly bool innerCanWriteAsync;

		bool IAsyncByteSource.CanReadAsync => innerCanReadAsync;

		bool IAsyncWriter.CanWriteAsync => innerCanWriteAsync;

		public override bool CanRead => GetInner().CanRead;

		public override bool CanSeek => GetInner().CanSeek;

		public override bool CanWrite => GetInner().CanWrite;

		public override long Length => GetInner().Length;

		public override long Position
		{
			get
			{
				return GetInner().Position;
			}
			set
			{
				GetInner().Position = value;
			}
		}

		protected StreamWrapper(Stream stream, bool leaveOpen)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("inner");
			}
			inner = stream;
			this.leaveOpen = leaveOpen;
			// A stream that doesn't implement these interfaces reports false, so callers see no
			// async support for it.
			innerCanReadAsync = (stream as IAsyncByteSource)?.CanReadAsync ?? false;
			innerCanWriteAsync = (stream as IAsyncWriter)?.CanWriteAsync ?? false;
		}

		/// <summary>
		/// The caller keeps ownership of stream: disposing the returned wrapper detaches it without
		/// closing the stream.
		/// </summary>
		internal static Stream CreateLeaveOpen(Stream stream)
		{
			return new StreamWrapper(stream, leaveOpen: true);
		}

		protected void EnsureNotDisposed()
		{
			GetInner();
		}

		protected Stream GetInner()
		{
			return inner ?? throw new ObjectDisposedException(null, "Cannot access a closed stream.");
		}

		public override void Flush()
		{
			GetInner().Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return GetInner().Read(buffer, offset, count);
		}

		public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			return AsyncStreamHelper.ReadAsync(GetInner(), buffer, offset, count, cancellationToken);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return GetInner().Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			GetInner().SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			GetInner().Write(buffer, offset, count);
		}

		public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			return AsyncStreamHelper.WriteAsync(GetInner(), buffer, offset, count, cancellationToken);
		}

		protected override void DisposeCore()
		{
			// The field is cleared before closing, so a second dispose returns early and later use
			// throws, even if Close itself throws.
			Stream stream = inner;
			if (stream == null)
			{
				return;
			}
			inner = null;
			if (!leaveOpen)
			{
				stream.Close();
			}
		}

		protected override async Task<bool> DisposeCoreAsync()
		{
			Stream stream = inner;
			if (stream == null)
			{
				return true;
			}
			inner = null;
			if (!leaveOpen)
			{
				// Prefers the inner stream's own asynchronous disposal and falls back to a
				// synchronous Close.
				IAsyncDisposableResource asyncDisposable = stream as IAsyncDisposableResource;
				if (asyncDisposable != null)
				{
					await TaskAwaitHelper.ConfigureAwait(asyncDisposable.DisposeAsync(), false);
				}
				else
				{
					stream.Close();
				}
			}
			return true;
		}
	}
}
