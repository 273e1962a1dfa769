using System;

namespace qbmws
{
	/// <summary>
	/// A growable list whose items live in a block rented from <typeparamref name="TProvider"/>;
	/// the block goes back when the list is released.
	/// </summary>
	internal struct PooledList<T, TProvider> where TProvider : struct, IBufferPool<T>
	{
		private RentedBlock<T> buffer;

		private int count;

		public PooledList(int capacity)
		{
			buffer = default(TProvider).Rent(capacity);
			count = 0;
		}

		/// <summary>
		/// Adds an item, moving the items to a block twice as large when the current one is full.
		/// </summary>
		public void Add(T item)
		{
			if (count == buffer.Items.Count)
			{
				RentedBlock<T> larger = default(TProvider).Rent(count == 0 ? 4 : count * 2);
				if (count > 0)
				{
					Array.Copy(buffer.Items.UnderlyingArray, buffer.Items.Offset, larger.Items.UnderlyingArray, larger.Items.Offset, count);
				}
				if (buffer.RentedArray != null)
				{
					default(TProvider).Return(buffer);
				}
				buffer = larger;
			}

			buffer.Items.UnderlyingArray[buffer.Items.Offset + count] = item;
			count++;
		}

		/// <summary>
		/// The whole rented block, including the space after the items.
		/// </summary>
		public ArraySlice<T> GetBuffer()
		{
			return buffer.Items;
		}

		/// <summary>
		/// Copies the items to a new array of their exact length and releases the list.
		/// </summary>
		public T[] ToArrayAndRelease()
		{
			T[] result = new T[count];
			if (count > 0)
			{
				Array.Copy(buffer.Items.UnderlyingArray, buffer.Items.Offset, result, 0, count);
			}
			Release();
			return result;
		}

		/// <summary>
		/// Gives the block back to the provider and empties the list.
		/// </summary>
		public void Release()
		{
			if (buffer.RentedArray != null)
			{
				default(TProvider).Return(buffer);
			}
			buffer = default(RentedBlock<T>);
			count = 0;
		}
	}
}
