using System;

#nullable disable

namespace qbmws
{
	internal static class StringSegmentExtensions
	{
		/// <summary>
		/// Returns last character of a <see cref="StringSegment"/>.
		/// </summary>
		public static char LastChar(this StringSegment segment)
		{
			if (segment.IsEmpty)
			{
				throw new InvalidOperationException("Segment is empty.");
			}

			return segment.Text[segment.Offset + segment.Count - 1];
		}

		/// <summary>
		/// Returns slice of specified <see cref="StringSegment"/> without trailing whitespace.
		/// </summary>
		private static StringSegment TrimEnd(this StringSegment segment)
		{
			if (segment.Count == 0)
			{
				return segment;
			}

			int index = segment.Offset + segment.Count - 1;
			// Scanning stops when index drops below the segment start. An all-whitespace segment
			// then ends up with length 0.
			while (char.IsWhiteSpace(segment.Text[index]))
			{
				--index;
				if (index < segment.Offset)
				{
					break;
				}
			}

			int length = index + 1 - segment.Offset;
			return new StringSegment(segment.Text, segment.Offset, length);
		}

		/// <summary>
		/// Returns slice of specified <see cref="StringSegment"/> without leading whitespace.
		/// </summary>
		private static StringSegment TrimStart(this StringSegment segment)
		{
			if (segment.Count == 0)
			{
				return segment;
			}

			int index = segment.Offset;
			if (char.IsWhiteSpace(segment.Text[index]))
			{
				++index;
			}
			else
			{
				return segment;
			}

			// The loop runs at most count-1 more steps after the first character, so index never
			// passes the segment end.
			for (int i = 1; i < segment.Count; ++i)
			{
				if (!char.IsWhiteSpace(segment.Text[index]))
				{
					break;
				}

				++index;
			}

			int trimmed = index - segment.Offset;
			// Example: for "  ab" at offset 0, trimmed is 2 and the result is "ab" at offset 2
			// with length 2.
			return new StringSegment(segment.Text, index, segment.Count - trimmed);
		}

		/// <summary>
		/// Returns slice of specified <see cref="StringSegment"/> without leading and trailing whitespace.
		/// </summary>
		public static StringSegment Trim(this StringSegment segment)
		{
			return segment.TrimStart().TrimEnd();
		}

		/// <summary>
		/// Determines whether the beginning of this segment matches the specified string 
		/// using the option specified by <paramref name="ignoreCase"/>.
		/// </summary>
		public static bool StartsWith(this StringSegment segment, string value, bool ignoreCase)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			if (segment.Count < value.Length)
			{
				return false;
			}

			if (ignoreCase)
			{
				for (int i = 0, j = segment.Offset; i < value.Length; ++i, ++j)
				{
					// Characters are compared one by one with invariant lowering, not with culture
					// rules.
					if (char.ToLowerInvariant(value[i]) != char.ToLowerInvariant(segment.Text[j]))
					{
						return false;
					}
				}
			}
			else
			{
				for (int i = 0, j = segment.Offset; i < value.Length; ++i, ++j)
				{
					if (value[i] != segment.Text[j])
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Reports the index of the first occurrence of the specified character in this segment.
		/// Search starts at beginning of the segment.
		/// </summary>
		public static int IndexOf(this StringSegment segment, char value)
		{
			return segment.IndexOf(value, 0, segment.Count);
		}

		/// <summary>
		/// Reports the index of the first occurrence of the specified character in this segment.
		/// Search starts at <paramref name="offset"/> and continues until the end of the segment.
		/// </summary>
		public static int IndexOf(this StringSegment segment, char value, int offset)
		{
			// offset may equal the length, and the search then covers zero characters and returns
			// -1.
			return segment.IndexOf(value, offset, segment.Count - offset);
		}

		/// <summary>
		/// Reports the index of the first occurrence of the specified character in this segment.
		/// Search starts at <paramref name="offset"/> and continues until a specified <paramref name="count"/> characters were inspected or end of the segment is reached.
		/// </summary>
		public static int IndexOf(this StringSegment segment, char value, int offset, int count)
		{
			if (offset < 0 || offset > segment.Count)
			{
				throw ArgumentExceptions.OutOfRange("offset", offset, "Offset is out of range of valid values.");
			}

			if (count < 0 || offset + count > segment.Count)
			{
				throw ArgumentExceptions.OutOfRange("count", count, "Count is out of range of valid values.");
			}

			// String.IndexOf returns an index into the whole string, so it is converted back to a
			// segment-relative index below.
			int index = segment.Text.IndexOf(value, segment.Offset + offset, count);

			// -1 is passed through unchanged. A found index of 0 is also returned as is, which is
			// correct only when Offset is 0.
			if (index <= 0)
			{
				return index;
			}

			return index - segment.Offset;
		}
	}
}
