using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws {
	/// <summary>
	/// Represents a buffer with an unused space encapsulated over an array allocated by a <see cref="zknzs{T}"/> instance.
	/// </summary>
	internal class pspzn<T0> : IDisposable 
	{
		/// <summary>
		/// The buffer inside of which we're placing valid data.
		/// </summary>
		private T0[] buffer;

		/// <summary>Offset from 0 to where the valid data starts.</summary>
		private int offset;

		/// <summary>
		/// Initializes a new <see cref="pspzn{T}"/>.
		/// </summary>
		/// <param name="minimumSize">The length of the array.</param>
		public pspzn(int minimumSize)
		{
			// The array comes from the shared pool, so its length may exceed minimumSize. Capacity
			// is reported by fgqce, never by the requested size.
			buffer = zknzs<T0>.mwxvg.pbzyf(minimumSize);
		}

		/// <summary>Length of the data placed in the <see cref="buffer"/>.</summary>
		private int length;

		/// <summary>
		/// Length of the data placed in the underlying dynamic array.
		/// </summary>
		/// <remarks>
		/// <see cref="int.MaxValue"/> minus <see cref="buffer"/>'s length is maximum (hard) length of a <see cref="pspzn{T}"/> instance.
		/// </remarks>
		public int vhawv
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
		/// Length of this <see cref="pspzn{T}"/>. Same as <see cref="buffer"/>'s <see cref="Array.Length"/> property.
		/// </summary>
		public int fgqce
		{
			get { return buffer.Length; }
		}

		/// <summary>
		/// Adds the specified number of items to the valid range.
		/// </summary>
		/// <param name="count">Number of items to add to the data.</param>
		public void uxozd(int count)
		{
			// Zero or negative counts are ignored, so a writer that reports nothing never shrinks
			// the data.
			if (count > 0)
			{
				// Free space is counted after offset plus the valid length. Space freed at the
				// front is not reusable until Compact runs. Example: length 16, offset 4, vhawv 10
				// leaves room for only 2.
				if (count > buffer.Length - vhawv - offset)
				{
					throw new ArgumentOutOfRangeException();
				}

				vhawv += count;
			}
		}

		/// <summary>
		/// Clears the valid portion of the array.
		/// </summary>
		public void fgato()
		{
			vhawv = 0;
		}

		/// <summary>
		/// Frees the specified number of items from the front of the array.
		/// </summary>
		/// <param name="count">Number of items to free.</param>
		public void bggrt(int count)
		{
			// count is not range-checked here. A count larger than vhawv drives the length
			// negative, and later segment calls would then throw.
			offset += count;
			vhawv -= count;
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
				zknzs<T0>.mwxvg.lqhxo(array, false);
			}
		}

		/// <summary>
		/// Transfers ownership of the inner array to the caller.
		/// </summary>
		/// <returns>
		/// An <see cref="ArraySegment{T}"/> with the buffer etc.
		/// </returns>
		public gyglg<ArraySegment<T0>> unokd()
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
			return oiqre.uqekw(array, offset, vhawv, zknzs<T0>.mwxvg);
		}

		/// <summary>
		/// Expands the internal array to a specific minimum size, copying existing contents if necessary.
		/// </summary>
		/// <param name="minimumSize">The minimum size of the buffer.</param>
		/// <remarks>
		/// If the existing buffer is already bigger than the requested <paramref name="minimumSize"/>,
		/// no additional allocation or copying occurs.
		/// </remarks>
		public void yrmrr(int minimumSize)
		{
			if (minimumSize <= fgqce)
			{
				return;
			}

			// The new array is taken before the old one goes back to the pool. The copy needs both
			// alive at once.
			var newBuffer = zknzs<T0>.mwxvg.pbzyf(minimumSize);

			// Only the valid range is copied, and it lands at index 0. That is why offset is reset
			// below.
			Array.Copy(buffer, offset, newBuffer, 0, vhawv);

			// The old array must not be touched after this line, because the pool may hand it to
			// another user.
			zknzs<T0>.mwxvg.lqhxo(buffer, false);

			offset = 0;
			buffer = newBuffer;
		}

		/// <summary>
		/// Gets the segment of the inner buffer containing valid data.
		/// </summary>
		/// <returns>An <see cref="ArraySegment{T}"/> with the buffer etc.</returns>
		public ArraySegment<T0> pioiq()
		{
			return new ArraySegment<T0>(buffer, offset, vhawv);
		}

		/// <summary>
		/// Returns <paramref name="length"/> items of valid data from the internal array.
		/// </summary>
		/// <param name="length">The number of items to include in the segment.</param>
		/// <returns>An <see cref="ArraySegment{T}"/> with the buffer etc.</returns>
		public ArraySegment<T0> inmcu(int length)
		{
			if (length > vhawv)
			{
				throw new ArgumentOutOfRangeException("length", "Not enough items in the buffer");
			}

			return new ArraySegment<T0>(buffer, offset, length);
		}

		/// <summary>
		/// Copies the valid contents of the buffer to an array.
		/// </summary>
		/// <param name="length">The number of items to include in the copy.</param>
		public ArraySlice<T0> azowz(int length)
		{
			if (length > vhawv)
			{
				throw new ArgumentOutOfRangeException("length", "Not enough items in the buffer");
			}

		    return new ArraySlice<T0>(buffer, offset, length);
		}

		/// <summary>
		/// Gets the segment of the inner buffer containing unused space (after the valid data) to receive
		/// the potential blocks of new data.
		/// </summary>
		/// <returns>An <see cref="ArraySegment{T}"/> with the buffer etc.</returns>
		public ArraySegment<T0> yohkr()
		{
			// Valid data is slid to the front first, so the free segment covers all space not
			// holding valid data.
			Compact();

			int start = offset + vhawv;

			return new ArraySegment<T0>(buffer, start, buffer.Length - start);
		}

		/// <summary>
		/// Invokes the method specified in <paramref name="reader"/> to read content from
		/// a <see cref="pspzn{T}"/>'s valid data, and frees the number of items consumed
		/// from the front of the buffer.
		/// </summary>
		/// <param name="reader">The method to invoke to consume existing data.</param>
		/// <returns>The <paramref name="reader"/>'s return value.</returns>
		public int bipck(SegmentProcessor<T0> reader)
		{
			var segment = pioiq();

			var count = reader.Invoke(segment);

			// The reader's return value is trusted as the number consumed and must not exceed the
			// segment's count.
			bggrt(count);

			return count;
		}

		/// <summary>
		/// Asynchronously invokes the method specified in <paramref name="reader"/> to read content from
		/// a <see cref="pspzn{T}"/>'s valid data, and frees the number of items consumed
		/// from the front of the buffer.
		/// </summary>
		/// <param name="reader">The method to invoke to consume existing data.</param>
		/// <returns>The <paramref name="reader"/>'s return value.</returns>
		public async Task<int> uilty(AsyncSegmentReader<T0> reader)
		{
			var segment = pioiq();

			var count = await jjcdn.czhzp(reader.Invoke(segment), false);

			bggrt(count);

			return count;
		}

		/// <summary>
		/// Invokes the method specified in <paramref name="writer"/> to write content to
		/// a <see cref="pspzn{T}"/>'s free space, and increases the buffer's
		/// size by the number of items written.
		/// </summary>
		/// <param name="writer">The method to invoke to produce new data.</param>
		/// <returns>The <paramref name="writer"/>'s return value.</returns>
		public int qznjr(SegmentHandler<T0> writer)
		{
			var segment = yohkr();

			var count = writer.Invoke(segment);

			// Out-of-range counts from the writer throw here, after the writer has already filled
			// the buffer.
			uxozd(count);

			return count;
		}

		/// <summary>
		/// Asynchronously invokes the method specified in <paramref name="writer"/> to write content to
		/// a <see cref="pspzn{T}"/>'s free space, and increases the buffer's
		/// size by the number of items written.
		/// </summary>
		/// <param name="writer">The method to invoke to produce new data.</param>
		/// <returns>The <paramref name="writer"/>'s return value.</returns>
		public async Task<int> nnarq(AsyncSegmentWriter<T0> writer)
		{
			var segment = yohkr();

			var count = await jjcdn.czhzp(writer.Invoke(segment), false);

			uxozd(count);

			return count;
		}

		/// <summary>
		/// Slides the valid data of the inner array to the beginning of the buffer.
		/// </summary>
		private void Compact()
		{
			// When offset is 0 there is nothing to slide. When vhawv is 0 only the offset needs
			// resetting, and no copy is made.
			if (offset > 0)
			{
				if (vhawv > 0)
				{
					Array.Copy(buffer, offset, buffer, 0, vhawv);
				}

				offset = 0;
			}
		}
	}
}
