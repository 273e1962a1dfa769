/*
 * Keeps a growable in-memory byte queue behind a non-seekable stream; the unread bytes lie between
 * start and end of one array.
 */
using System;
using System.IO;

namespace qbmws
{
	/// <summary>
	/// A first-in first-out byte buffer: Write appends at the end and Read takes from the front.
	/// Length is the number of bytes written so far.
	/// </summary>
	internal class ByteQueueStream : Stream
	{
		private byte[] data = new byte[256];
		private int start;
		private int end;
		private long written;

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { return written; } }

		public override long Position
		{
			get { return written; }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Reading an empty queue copies nothing and returns 0.
			int n = Math.Min(count, end - start);
			Buffer.BlockCopy(data, start, buffer, offset, n);
			start += n;
			// Once the queue is drained, both indexes return to zero, so later writes start at the
			// front without copying.
			if (start == end)
				start = end = 0;
			return n;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			// When there is no room at the tail, the unread bytes move to the front. They go into
			// the same array if they fit with the new data, otherwise into an array of at least
			// double the size. Example: with 256 bytes, start 200, end 250 and count 100, the 50
			// bytes move in place and the write leaves end at 150.
			if (end + count > data.Length)
			{
				int used = end - start;
				byte[] target = used + count > data.Length ? new byte[Math.Max(data.Length * 2, used + count)] : data;
				Buffer.BlockCopy(data, start, target, 0, used);
				data = target;
				start = 0;
				end = used;
			}
			Buffer.BlockCopy(buffer, offset, data, end, count);
			end += count;
			written += count;
		}

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
	}
}
