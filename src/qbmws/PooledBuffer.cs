using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws {
	/// <summary>
	/// Represents a buffer with an unused space encapsulated over an array allocated by a <see cref="SharedArrayPool{T}"/> instance.
	/// </summary>
	internal class PooledBuffer<T> : IDisposable 
	{
		/// <summary>
		/// The buffer inside of which we're placing valid data.
		/// </summary>
		private T[] buffer;

		/// <summary>Offset from 0 to where the valid data starts.</summary>
		private int offset;

		/// <summary>
		/// Initializes a new <see cref="PooledBuffer{T}"/>.
		/// </summary>
		/// <param name="minimumSize">The length of the array.</param>
		public PooledBuffer(int minimumSize)
		{
			// The array comes from the shared pool, so its length may exceed minimumSize. Capacity
			// is reported by Capacity, never by the requested size.
			buffer = SharedArrayPool<T>.Instance.Rent(minimumSize);
		}

		/// <summary>Length of the data placed in the <see cref="buffer"/>.</summary>
		private int length;

		/// <summary>
		/// Length of the data placed in the underlying dynamic array.
		/// </summary>
		/// <remarks>
		/// <see cref="int.MaxValue"/> minus <see cref="buffer"/>'s length is maximum (hard) length of a <see cref="PooledBuffer{T}"/> instance.
		/// </remarks>
		public int Length
		{
			get
			{
			    return length;
			}
			private set
			{
			    length = value;
			}
		}

		/// <summary>
		/// Length of this <see cref="PooledBuffer{T}"/>. Same as <see cref="buffer"/>'s <see cref="Array.Length"/> property.
		/// </summary>
		public int Capacity
		{
			get { return buffer.Length; }
		}

		/// <summary>
		/// Adds the specified number of items to the valid range.
		/// </summary>
		/// <param name="count">Number of items to add to the data.</param>
		public void Extend(int count)
		{
			// Zero or negative counts are ignored, so a writer that reports nothing never shrinks
			// the data.
			if (count > 0)
			{
				// Free space is counted after offset plus the valid length. Space freed at the
				// front is not reusable until Compact runs. Example: length 16, offset 4, Length 10
				// leaves room for only 2.
				if (count > buffer.Length - Length - offset)
				{
					throw new ArgumentOutOfRangeException();
				}

				Length += count;
			}
		}

		/// <summary>
		/// Clears the valid portion of the array.
		/// </summary>
		public void Clear()
		{
			Length = 0;
		}

		/// <summary>
		/// Frees the specified number of items from the front of the array.
		/// </summary>
		/// <param name="count">Number of items to free.</param>
		public void Consume(int count)
		{
			// count is not range-checked here. A count larger than Length drives the length
			// negative, and later segment calls would then throw.
			offset += count;
			Length -= count;
		}

		/// <summary>
		/// Recycles the inner array back to a pool for re-use.
		/// </summary>
		public void Dispose()
		{
			// The swap to null makes Dispose idempotent: only one caller gets the array back and
			// returns it to the pool.
			var array = Interlocked.Exchange(ref buffer, null);

			if (array != null)
			{
				SharedArrayPool<T>.Instance.Return(array, false);
			}
		}

		/// <summary>
		/// Transfers ownership of the inner array to the caller.
		/// </summary>
		/// <returns>
		/// An <see cref="ArraySegment{T}"/> with the buffer etc.
		/// </returns>
		public PooledValue<ArraySegment<T>> Detach()
		{
			// Once the array is taken, this instance no longer owns it. Dispose will then find
			// null and will not return the array to the pool a second time.
			var array = Interlocked.Exchange(ref buffer, null);

			if (array == null)
			{
				throw new ObjectDisposedException("array");
			}

			// The returned wrapper carries the pool, so releasing it is now the caller's
			// responsibility.
			return PooledSegment.Create(array, offset, Length, SharedArrayPool<T>.Instance);
		}

		/// <summary>
		/// Expands the internal array to a specific minimum size, copying existing contents if necessary.
		/// </summary>
		/// <param name="minimumSize">The minimum size of the buffer.</param>
		/// <remarks>
		/// If the existing buffer is already bigger than the requested <paramref name="minimumSize"/>,
		/// no additional allocation or copying occurs.
		/// </remarks>
		public void EnsureCapacity(int minimumSize)
		{
			if (minimumSize <= Capacity)
			{
				return;
			}

			// The new array is taken before the old one goes back to the pool. The copy needs both
			// alive at once.
			var newBuffer = SharedArrayPool<T>.Instance.Rent(minimumSize);

			// Only the valid range is copied, and it lands at index 0. That is why offset is reset
			// below.
			Array.Copy(buffer, offset, newBuffer, 0, Length);

			// The old array must not be touched after this line, because the pool may hand it to
			// another user.
			SharedArrayPool<T>.Instance.Return(buffer, false);

			offset = 0;
			buffer = newBuffer;
		}

		/// <summary>
		/// Gets the segment of the inner buffer containing valid data.
		/// </summary>
		/// <returns>An <see cref="ArraySegment{T}"/> with the buffer etc.</returns>
		public ArraySegment<T> GetData()
		{
			return new ArraySegment<T>(buffer, offset, Length);
		}

		/// <summary>
		/// Returns <paramref name="length"/> items of valid data from the internal array.
		/// </summary>
		/// <param name="length">The number of items to include in the segment.</param>
		/// <returns>An <see cref="ArraySegment{T}"/> with the buffer etc.</returns>
		public ArraySegment<T> GetData(int length)
		{
			if (length > Length)
			{
				throw new ArgumentOutOfRangeException("length", "Not enough items in the buffer");
			}

			return new ArraySegment<T>(buffer, offset, length);
		}

		/// <summary>
		/// Copies the valid contents of the buffer to an array.
		/// </summary>
		/// <param name="length">The number of items to include in the copy.</param>
		public ArraySlice<T> GetDataSlice(int length)
		{
			if (length > Length)
			{
				throw new ArgumentOutOfRangeException("length", "Not enough items in the buffer");
			}

		    return new ArraySlice<T>(buffer, offset, length);
		}

		/// <summary>
		/// Gets the segment of the inner buffer containing unused space (after the valid data) to receive
		/// the potential blocks of new data.
		/// </summary>
		/// <returns>An <see cref="ArraySegment{T}"/> with the buffer etc.</returns>
		public ArraySegment<T> GetFreeSpace()
		{
			// Valid data is slid to the front first, so the free segment covers all space not
			// holding valid data.
			Compact();

			int start = offset + Length;

			return new ArraySegment<T>(buffer, start, buffer.Length - start);
		}

		/// <summary>
		/// Invokes the method specified in <paramref name="reader"/> to read content from
		/// a <see cref="PooledBuffer{T}"/>'s valid data, and frees the number of items consumed
		/// from the front of the buffer.
		/// </summary>
		/// <param name="reader">The method to invoke to consume existing data.</param>
		/// <returns>The <paramref name="reader"/>'s return value.</returns>
		public int Read(SegmentProcessor<T> reader)
		{
			var segment = GetData();

			var count = reader.Invoke(segment);

			// The reader's return value is trusted as the number consumed and must not exceed the
			// segment's count.
			Consume(count);

			return count;
		}

		/// <summary>
		/// Asynchronously invokes the method specified in <paramref name="reader"/> to read content from
		/// a <see cref="PooledBuffer{T}"/>'s valid data, and frees the number of items consumed
		/// from the front of the buffer.
		/// </summary>
		/// <param name="reader">The method to invoke to consume existing data.</param>
		/// <returns>The <paramref name="reader"/>'s return value.</returns>
		public async Task<int> ReadAsync(AsyncSegmentReader<T> reader)
		{
			var segment = GetData();

			var count = await TaskAwaitHelper.ConfigureAwait(reader.Invoke(segment), false);

			Consume(count);

			return count;
		}

		/// <summary>
		/// Invokes the method specified in <paramref name="writer"/> to write content to
		/// a <see cref="PooledBuffer{T}"/>'s free space, and increases the buffer's
		/// size by the number of items written.
		/// </summary>
		/// <param name="writer">The method to invoke to produce new data.</param>
		/// <returns>The <paramref name="writer"/>'s return value.</returns>
		public int Write(SegmentHandler<T> writer)
		{
			var segment = GetFreeSpace();

			var count = writer.Invoke(segment);

			// Out-of-range counts from the writer throw here, after the writer has already filled
			// the buffer.
			Extend(count);

			return count;
		}

		/// <summary>
		/// Asynchronously invokes the method specified in <paramref name="writer"/> to write content to
		/// a <see cref="PooledBuffer{T}"/>'s free space, and increases the buffer's
		/// size by the number of items written.
		/// </summary>
		/// <param name="writer">The method to invoke to produce new data.</param>
		/// <returns>The <paramref name="writer"/>'s return value.</returns>
		public async Task<int> WriteAsync(AsyncSegmentWriter<T> writer)
		{
			var segment = GetFreeSpace();

			var count = await TaskAwaitHelper.ConfigureAwait(writer.Invoke(segment), false);

			Extend(count);

			return count;
		}

		/// <summary>
		/// Slides the valid data of the inner array to the beginning of the buffer.
		/// </summary>
		private void Compact()
		{
			// When offset is 0 there is nothing to slide. When Length is 0 only the offset needs
			// resetting, and no copy is made.
			if (offset > 0)
			{
				if (Length > 0)
				{
					Array.Copy(buffer, offset, buffer, 0, Length);
				}

				offset = 0;
			}
		}
	}
}
