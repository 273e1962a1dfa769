using System;

#nullable disable

namespace qbmws
{
	/// <summary>
	/// An immutable-style view into a string given by offset and count. No characters are copied
	/// until ToString is called.
	/// </summary>
	internal struct StringSegment
	{
		[WriteOnce]
		private string text;

		[WriteOnce]
		private int offset;

		[WriteOnce]
		private int count;

		public static StringSegment Empty
		{
			get { return empty; }
		}

		public string Text
		{
			get { return text; }
		}

		public int Offset
        {
			get { return offset; }
		}

		public int Count
		{
			get { return count; }
		}

        public bool IsEmpty
        {
			get { return count == 0; }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="StringSegment"/> <see langword="struct"/>.
		/// </summary>
		/// <param name="data">The text that will be mapped as a segment.</param>
		public StringSegment(string data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			text = data;
			offset = 0;
			count = data.Length;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StringSegment"/> <see langword="struct"/>.
		/// </summary>
		/// <param name="data">The text that will be mapped as a segment.</param>
		/// <param name="offset">The starting position within the data at which to begin mapping characters.</param>
		/// <param name="count">The number of characters to map.</param>
		public StringSegment(string data, int offset, int count)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			if (offset < 0 || offset > data.Length)
			{
				throw ArgumentExceptions.OutOfRange("offset", offset, "Offset is out of range of valid values.");
			}

			// offset + count is checked against the string length, so a view never reaches past
			// the end of the text.
			if (count < 0 || offset + count > data.Length)
			{
				throw ArgumentExceptions.OutOfRange("count", count, "Count is out of range of valid values.");
			}

			text = data;
			this.offset = offset;
			this.count = count;
		}

		public char this[int index]
		{
			get
			{
				// The index is relative to the segment, not the underlying string.
				if (index < 0 || index >= count)
				{
					throw ArgumentExceptions.OutOfRange("index", index, "Index is out of the bounds of an array.");
				}

				return text[offset + index];
			}
		}

		/// <summary>
		/// Returns slice of this <see cref="StringSegment"/>.
		/// </summary>
		public StringSegment Slice(int start)
		{
			return Slice(start, count - start);
		}

		/// <summary>
		/// Returns slice of this <see cref="StringSegment"/>.
		/// </summary>
		public StringSegment Slice(int start, int length)
		{
			if (start < 0 || start > count)
			{
				throw ArgumentExceptions.OutOfRange("offset", start, "Offset is out of range of valid values.");
			}

			if (length < 0 || start + length > count)
			{
				throw ArgumentExceptions.OutOfRange("count", length, "Count is out of range of valid values.");
			}

			// The start is relative to this segment and is shifted by offset. Example: in a view
			// at offset 5, the slice at 2 starts at string index 7.
			return new StringSegment(text, offset + start, length);
		}

		public override string ToString()
		{
			// A view of the whole string returns the original instance and avoids a Substring
			// allocation.
			if (offset == 0 && count == text.Length)
			{
				return text;
			}

			return text.Substring(offset, count);
		}

		/// <summary>
		/// Empty segment.
		/// </summary>
		[WriteOnce]
		private static StringSegment empty = new StringSegment(string.Empty);
	}
}
