using System;
using System.Collections.Generic;

namespace qbmws
{
	/// <summary>
	/// A window over an array: the array (UnderlyingArray), the index of the first item (Offset) and the
	/// number of items (Count).
	/// </summary>
	internal struct ArraySlice<T>
	{
		private readonly T[] array;
		private readonly int offset;
		private readonly int count;

		/// <summary>
		/// A segment with no items.
		/// </summary>
		public static readonly ArraySlice<T> Empty = new ArraySlice<T>(new T[0]);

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

		public T[] UnderlyingArray
		{
			get { return array; }
		}

		public int Offset
		{
			get { return offset; }
		}

		public int Count
		{
			get { return count; }
		}

		/// <summary>
		/// True for a segment over no array at all (the default value), unlike an empty one.
		/// </summary>
		public bool IsNull
		{
			get { return array == null; }
		}

		/// <summary>
		/// The segment as a span of its items: the same window, since this type serves for spans too.
		/// </summary>
		public ArraySlice<T> Span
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
		public ArraySlice<T> Slice(int index, int count)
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
		public int IndexOf(T item)
		{
			int i = Array.IndexOf(array, item, offset, count);
			return i < 0 ? -1 : i - offset;
		}

		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		/// <summary>
		/// Enumerates the items of a segment without allocating.
		/// </summary>
		public struct Enumerator : IEnumerator<T>
		{
			private readonly ArraySlice<T> segment;
			private int index;

			internal Enumerator(ArraySlice<T> segment)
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
