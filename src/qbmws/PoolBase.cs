using System.Collections.Concurrent;

namespace qbmws
{
	/// <summary>
	/// A pool of reusable items: Rent hands out a kept item or a new one, Return keeps an item for
	/// later unless the pool already holds its maximum.
	/// </summary>
	internal abstract class PoolBase<T>
	{
		private readonly ConcurrentBag<T> items = new ConcurrentBag<T>();

		private readonly int maximumBufferSize;

		protected PoolBase(int maximumBufferSize)
		{
			this.maximumBufferSize = maximumBufferSize;
		}

		/// <summary>
		/// Prepares a kept item before it is handed out again.
		/// </summary>
		protected virtual void Reuse(T item)
		{
		}

		/// <summary>
		/// Makes a new item when none is kept.
		/// </summary>
		protected abstract T Create();

		/// <summary>
		/// Cleans up an item given back to the pool.
		/// </summary>
		protected virtual void Recycle(T item)
		{
		}

		public T Rent()
		{
			T item;
			if (items.TryTake(out item))
			{
				Reuse(item);
				return item;
			}
			return Create();
		}

		public void Return(T item)
		{
			Recycle(item);
			if (items.Count < maximumBufferSize)
			{
				items.Add(item);
			}
		}
	}
}
