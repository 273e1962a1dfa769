/*
 * Splits a string segment into lines, one per ReadLine call, while tracking a read position
 * relative to the segment. Lines end at '\n', and a '\r' just before it is dropped. Any text after
 * the last '\n' is returned as a final line.
 */
namespace qbmws
{
	/// <summary>
	/// Reads a text segment line by line. position advances past each line terminator, and EndOfText
	/// reports the end.
	/// </summary>
	internal class TextLineReader
	{
		private readonly StringSegment data;

		private int position;

		private readonly int length;

		public int Position
        {
			get { return position; }
			set
			{
				if (value < 0 || value > length)
				{
					throw ArgumentExceptions.OutOfRange("value", value, "Offset is out of range of valid values.");
				}

				position = value;
			}
		}

		public int Length
        {
			get { return length; }
		}

		public bool EndOfText
        {
			get { return position >= length; }
		}

		public TextLineReader(string text)
			: this(new StringSegment(text))
		{
		}

		public TextLineReader(StringSegment segment)
		{
			data = segment;
			length = segment.Count;
		}

		public StringSegment ReadLine()
		{
			int lineEnd = StringSegmentExtensions.IndexOf(data, '\n', position);

			StringSegment source, line;

			// No terminator remains, so the rest of the segment becomes the last line and position
			// jumps to length, which makes EndOfText true.
			if (lineEnd < 0)
			{
				source = data;
				line = source.Slice(position);
				position = length;
			}
			else
			{
				int end = lineEnd;
				if (end > 0)
				{
					source = data;
					// For a CRLF ending such as "ab\r\n", this yields "ab" rather than keeping the
					// '\r'.
					if (source[end - 1] == '\r') {
						end--;
					}
				}

				source = data;
				line = source.Slice(position, end - position);

				// Skips past the '\n' so the next call starts on the following line.
				position = lineEnd + 1;
			}

			return line;
		}
	}
}
