using System;

namespace qbmws
{
	/// <summary>
	/// Generic buffer pool which allows re-using allocated buffers.
	/// </summary>
	/// <typeparam name="T">The type of object stored in the underlying arrays of the buffer.</typeparam>
	internal class BufferPool<T> : PoolBase<T>
	{
		/// <summary>
		/// create is always non-null after construction. reuse and recycle may be null.
		/// </summary>
		private readonly Func<T> create;

		private readonly Action<T> reuse;

		private readonly Action<T> recycle;

		/// <summary>
		/// Initializes a new <see cref="BufferPool{T}"/>.
		/// </summary>
		/// <param name="maximumBufferSize">Gets the maximum allowed length of a buffer to cache.</param>
		/// <param name="create">The method to invoke to allocate new buffers. Allocation is unrestricted
		/// unlike normal <see cref="PoolBase{T}"/>.</param>
		public BufferPool(int maximumBufferSize, Func<T> create)
			: base(maximumBufferSize)
		{
			if (create == null)
			{
				throw new ArgumentNullException("create");
			}

			this.create = create;
		}

		/// <summary>
		/// Initializes a new <see cref="BufferPool{T}"/>.
		/// </summary>
		/// <param name="maximumBufferSize">Gets the maximum allowed length of a buffer to cache.</param>
		/// <param name="create">The method to invoke to allocate new buffers.</param>
		/// <param name="reuse">The method to invoke to reset buffer for re-use. If null, no additional
		/// work is performed when preparing a buffer for re-use.</param>
		/// <param name="recycle">The method to invoke to recycle buffers. If null, no additional
		/// work is performed when recycling a buffer.</param>
		/// <remarks>
		/// Use the <paramref name="reuse"/> and <paramref name="recycle"/> parameters to operate on arrays
		/// that need additional work performed during preparing and normal operation of the pool (respectively).
		/// </remarks>
		public BufferPool(int maximumBufferSize, Func<T> create, Action<T> reuse, Action<T> recycle)
			: this(maximumBufferSize, create)
		{
			// The chained constructor has already validated create before these optional hooks are
			// stored.
			this.reuse = reuse;
			this.recycle = recycle;
		}

		protected override void Reuse(T item)
		{
			// A null reuse hook means items are handed out again exactly as they were returned.
			if (reuse != null)
			{
				reuse(item);
			}
		}

		protected override T Create()
		{
			// No limit is applied here. Each miss in the pool calls create.
			return create();
		}

		protected override void Recycle(T item)
		{
			// A null recycle hook means returned items are stored unchanged.
			if (recycle != null)
			{
				recycle(item);
			}
		}
	}
}
