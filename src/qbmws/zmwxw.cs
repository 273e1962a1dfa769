using System;

#nullable disable

namespace qbmws
{
	internal static class zmwxw
	{
		/// <summary>
		/// Returns last character of a <see cref="kpxwl"/>.
		/// </summary>
		public static char vccjm(this kpxwl segment)
		{
			if (segment.otdsr)
			{
				throw new InvalidOperationException("Segment is empty.");
			}

			return segment.sweho[segment.zsoii + segment.utpgj - 1];
		}

		/// <summary>
		/// Returns slice of specified <see cref="kpxwl"/> without trailing whitespace.
		/// </summary>
		private static kpxwl TrimEnd(this kpxwl segment)
		{
			if (segment.utpgj == 0)
			{
				return segment;
			}

			int index = segment.zsoii + segment.utpgj - 1;
			// Scanning stops when index drops below the segment start. An all-whitespace segment
			// then ends up with length 0.
			while (char.IsWhiteSpace(segment.sweho[index]))
			{
				--index;
				if (index < segment.zsoii)
				{
					break;
				}
			}

			int length = index + 1 - segment.zsoii;
			return new kpxwl(segment.sweho, segment.zsoii, length);
		}

		/// <summary>
		/// Returns slice of specified <see cref="kpxwl"/> without leading whitespace.
		/// </summary>
		private static kpxwl TrimStart(this kpxwl segment)
		{
			if (segment.utpgj == 0)
			{
				return segment;
			}

			int index = segment.zsoii;
			if (char.IsWhiteSpace(segment.sweho[index]))
			{
				++index;
			}
			else
			{
				return segment;
			}

			// The loop runs at most count-1 more steps after the first character, so index never
			// passes the segment end.
			for (int i = 1; i < segment.utpgj; ++i)
			{
				if (!char.IsWhiteSpace(segment.sweho[index]))
				{
					break;
				}

				++index;
			}

			int trimmed = index - segment.zsoii;
			// Example: for "  ab" at offset 0, trimmed is 2 and the result is "ab" at offset 2
			// with length 2.
			return new kpxwl(segment.sweho, index, segment.utpgj - trimmed);
		}

		/// <summary>
		/// Returns slice of specified <see cref="kpxwl"/> without leading and trailing whitespace.
		/// </summary>
		public static kpxwl clibl(this kpxwl segment)
		{
			return segment.TrimStart().TrimEnd();
		}

		/// <summary>
		/// Determines whether the beginning of this segment matches the specified string 
		/// using the option specified by <paramref name="ignoreCase"/>.
		/// </summary>
		public static bool qekof(this kpxwl segment, string value, bool ignoreCase)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			if (segment.utpgj < value.Length)
			{
				return false;
			}

			if (ignoreCase)
			{
				for (int i = 0, j = segment.zsoii; i < value.Length; ++i, ++j)
				{
					// Characters are compared one by one with invariant lowering, not with culture
					// rules.
					if (char.ToLowerInvariant(value[i]) != char.ToLowerInvariant(segment.sweho[j]))
					{
						return false;
					}
				}
			}
			else
			{
				for (int i = 0, j = segment.zsoii; i < value.Length; ++i, ++j)
				{
					if (value[i] != segment.sweho[j])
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
		public static int zlndd(this kpxwl segment, char value)
		{
			return segment.aytzc(value, 0, segment.utpgj);
		}

		/// <summary>
		/// Reports the index of the first occurrence of the specified character in this segment.
		/// Search starts at <paramref name="offset"/> and continues until the end of the segment.
		/// </summary>
		public static int uiuza(this kpxwl segment, char value, int offset)
		{
			// offset may equal the length, and the search then covers zero characters and returns
			// -1.
			return segment.aytzc(value, offset, segment.utpgj - offset);
		}

		/// <summary>
		/// Reports the index of the first occurrence of the specified character in this segment.
		/// Search starts at <paramref name="offset"/> and continues until a specified <paramref name="count"/> characters were inspected or end of the segment is reached.
		/// </summary>
		public static int aytzc(this kpxwl segment, char value, int offset, int count)
		{
			if (offset < 0 || offset > segment.utpgj)
			{
				throw ArgumentExceptions.OutOfRange("offset", offset, "Offset is out of range of valid values.");
			}

			if (count < 0 || offset + count > segment.utpgj)
			{
				throw ArgumentExceptions.OutOfRange("count", count, "Count is out of range of valid values.");
			}

			// String.IndexOf returns an index into the whole string, so it is converted back to a
			// segment-relative index below.
			int index = segment.sweho.IndexOf(value, segment.zsoii + offset, count);

			// -1 is passed through unchanged. A found index of 0 is also returned as is, which is
			// correct only when zsoii is 0.
			if (index <= 0)
			{
				return index;
			}

			return index - segment.zsoii;
		}
	}
}
