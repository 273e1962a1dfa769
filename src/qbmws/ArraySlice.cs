using System;
using System.Collections.Generic;

namespace qbmws
{
	/// <summary>
	/// A window over an array: the array (qkwef), the index of the first item (spgkl) and the
	/// number of items (zplfo).
	/// </summary>
	internal struct ArraySlice<T>
	{
		private readonly T[] array;
		private readonly int offset;
		private readonly int count;

		/// <summary>
		/// A segment with no items.
		/// </summary>
		public static readonly ArraySlice<T> lgeuv = new ArraySlice<T>(new T[0]);

		public ArraySlice(T[] array)
			: this(array, 0, array == null ? 0 : array.Length)
		{
		}

		public ArraySlice(T[] array, int offset)
			: this(array, offset, array == null ? 0 : array.Length - offset)
		{
		}

		public ArraySlice(T[] array, int offset, int count)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (offset < 0 || offset > array.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || count > array.Length - offset)
				throw new ArgumentOutOfRangeException("count");
			this.array = array;
			this.offset = offset;
			this.count = count;
		}

		public T[] qkwef
		{
			get { return array; }
		}

		public int spgkl
		{
			get { return offset; }
		}

		public int zplfo
		{
			get { return count; }
		}

		/// <summary>
		/// True for a segment over no array at all (the default value), unlike an empty one.
		/// </summary>
		public bool pdslm
		{
			get { return array == null; }
		}

		/// <summary>
		/// The segment as a span of its items: the same window, since this type serves for spans too.
		/// </summary>
		public ArraySlice<T> ynhsn
		{
			get { return this; }
		}

		/// <summary>
		/// The item at index, relative to the segment.
		/// </summary>
		public T this[int index]
		{
			get
			{
				if (index < 0 || index >= count)
					throw new ArgumentOutOfRangeException("index");
				return array[offset + index];
			}
		}

		/// <summary>
		/// The part of this segment that starts at index (relative to the segment) and holds count items.
		/// </summary>
		public ArraySlice<T> tzntj(int index, int count)
		{
			if (index < 0 || index > this.count)
				throw new ArgumentOutOfRangeException("index");
			if (count < 0 || count > this.count - index)
				throw new ArgumentOutOfRangeException("count");
			return new ArraySlice<T>(array, offset + index, count);
		}

		/// <summary>
		/// Index of the first occurrence of item in the segment, relative to the segment; -1 when absent.
		/// </summary>
		public int lbidg(T item)
		{
			int i = Array.IndexOf(array, item, offset, count);
			return i < 0 ? -1 : i - offset;
		}

		public wucpa hjldb()
		{
			return new wucpa(this);
		}

		/// <summary>
		/// Enumerates the items of a segment without allocating.
		/// </summary>
		public struct wucpa : IEnumerator<T>
		{
			private readonly ArraySlice<T> segment;
			private int index;

			internal wucpa(ArraySlice<T> segment)
			{
				this.segment = segment;
				this.index = -1;
			}

			public T Current
			{
				get { return segment.array[segment.offset + index]; }
			}

			object System.Collections.IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				if (index + 1 >= segment.count)
					return false;
				index++;
				return true;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Dispose()
			{
			}
		}
	}
}
