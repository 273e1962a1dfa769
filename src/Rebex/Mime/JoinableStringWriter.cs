using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace Rebex.Mime
{
	/// <summary>
	/// Joinable string writer implementation.
	/// </summary>
	internal class JoinableStringWriter : TextWriter
	{
		public const int MaxLineLength = 76;
		public const int MaxBufferLength = 256;

		private readonly Stream stream;
		private Int32 lineLength;
		private char foldChar;
		private StringBuilder buffer;
		private readonly Encoding encoding;
		private readonly MimeOptions options;

		/// <summary>
		/// Gets encoding this writer uses.
		/// </summary>
		public Encoding StringEncoding
		{
			get { return this.encoding; }
		}

		/// <summary>
		/// Gets total number of characters in the buffer.
		/// </summary>
		public int TotalLength
		{
			// lineLength counts bytes written since the last line break. Pending spaces or tabs
			// count toward the line too, since a fold can only happen before them.
			get { return this.lineLength + this.buffer.Length; }
		}

		/// <summary>
		/// Gets a value indicating whether there is some data stored in the buffer.
		/// </summary>
		public bool HasBufferedData
		{
			get { return this.buffer.Length > 0; }
		}

		/// <summary>
		/// Gets MIME options specified for the message.
		/// </summary>
		public MimeOptions Options
		{
			get { return this.options; }
		}

		/// <summary>
		/// Initializes new instance of the <see cref="JoinableStringWriter"/> class with specified parameters.
		/// </summary>
		/// <param name="stream">Destination stream.</param>
		/// <param name="encoding">Encoding to use when encoding message string values.</param>
		/// <param name="options">Message options.</param>
		public JoinableStringWriter(Stream stream, Encoding encoding, MimeOptions options)
			: base(CultureInfo.InvariantCulture)
		{
			this.stream = stream;
			this.encoding = encoding;
			buffer = new StringBuilder();
			this.options = options;
		}

		/// <summary>
		/// Returns the default encoding used for the output.
		/// </summary>
		public override System.Text.Encoding Encoding
		{
			// Output bytes are produced with the encoding given to the constructor, or UTF-8 (as
			// the reader takes raw header text) when none is given.
			get { return this.encoding ?? Rebex.EncodingTools.UTF8; }
		}

		/// <summary>
		/// Writes given character to the buffer or - if it is a space or tab - remembers location of the character within the buffer.
		/// </summary>
		/// <param name="c">Character to be written.</param>
		/// <param name="newlineChar">Current encoded-character that indicates a folding place so we can return here later.</param>
		public void WriteJoinable(char c, char newlineChar)
		{
			// Spaces and tabs are held back rather than written, so the line can later be folded
			// at that position.
			if (c == ' ' || c == '\t')
			{
				// check if no more than 1 character is joinable; in such situation
				// we may not write the character but return back here if more
				// joinable chars appear so both will be joined; 
				// we cannot be sure that the buffer is empty but it is not more
				// than one character joinable, since we always call WriteLineBreak() when
				// we see the second character

				if (this.buffer.Length == 0)
				{
					// Only the first pending whitespace records the fold character; Fold puts it
					// at the start of the continuation line.
					this.foldChar = newlineChar;
				}
				this.buffer.Append(c);
			}
			else
			{
				Write(c);
			}
		}

		/// <summary>
		/// Writes character <paramref name="c"/> into the internal buffer.
		/// </summary>
		/// <param name="c">Character to be written.</param>
		public override void Write(char c)
		{
			// Write(string) checks the length with pending whitespace still held, so a character
			// that would pass the limit folds the line there.
			Write(c.ToString());
		}

		/// <summary>
		/// Writes string <paramref name="val"/> into the internal buffer.
		/// </summary>
		/// <param name="val">String to be written to the internal buffer.</param>
		public override void Write(string val)
		{
			if (val.Length == 0)
			{
				return;
			}

			// If the current line, pending whitespace and new text would exceed 94, the line is
			// folded at the pending whitespace. Example: 90 written, one pending space and a
			// 5-char value give 96, so CRLF is written and the fold char starts the next line.
			// With nothing pending there is no place to fold, and the text is written past the
			// limit.
			if (TotalLength + val.Length > 94)
			{
				Fold();
			}
			else
			{
				FlushJoinable();
			}

			WriteRaw(val);
		}

		/// <summary>
		/// Encodes with the writer's Encoding and normalises line endings: CR bytes are dropped and
		/// every LF is written as CRLF, so both "\n" and "\r\n" yield one CRLF.
		/// </summary>
		private void WriteRaw(string s)
		{
			byte[] buf = this.Encoding.GetBytes(s);

			for (int i = 0; i < buf.Length; i++)
			{
				byte c = buf[i];
				if (c != '\r')
				{
					if (c == '\n')
					{
						// folding will occur; reset char counter
						this.lineLength = -1;
						stream.WriteByte((byte)'\r');
					}
					this.lineLength++;
					stream.WriteByte(c);
				}
			}
		}

		private void FlushJoinable()
		{
			if (this.buffer.Length > 0)
			{
				// write joinable characters first
				WriteRaw(this.buffer.ToString());
				// Clearing keeps flushed whitespace from being written again by a later Fold or
				// flush.
				this.buffer.Length = 0;
			}
		}

		/// <summary>
		/// Closes the writer, writing all data if necessary.
		/// </summary>
		/// <param name="disposing">Indicates if the dispose is called from <see cref="IDisposable.Dispose"/>.</param>
		protected override void Dispose(bool disposing)
		{
			// Pending whitespace is written only on an explicit dispose; the underlying stream is
			// not closed here.
			if (disposing)
			{
				// write remaining joinable characters
				this.FlushJoinable();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Writes new-line or - if there is currently a line-break opportunity written in the buffer - flushes the output buffer.
		/// Note that this method must only be called when there remain at most 1 joinable character in the internal buffer
		/// (which means that you must check Length property of the internal buffer and/or call WriteLineBreak when you call WriteJoinable
		/// so you'll never see two lb-characters in the internal buffer).
		/// </summary>
		/// <param name="newlineChar">Char which appears in input stream; if next character is also a char which might break
		/// a line, then the local newline does not need to be written.</param>
		public void WriteLineBreak(char newlineChar)
		{
			// For whitespace, if one is already pending the line is folded there and the new char
			// is not written. Otherwise CRLF plus the char is written, which WriteRaw turns into a
			// fresh line of length 1.
			if (newlineChar == ' ' || newlineChar == '\t')
			{
				// first lb was already read, local line-break is not needed, just write char
				if (this.HasBufferedData == true)
				{
					// flush - next line is longer or there already is newline
					this.Fold();
				}
				else
				{
					this.Write("\r\n" + newlineChar);
				}
			}
			else
			{
				// Any other character is written normally, with no break.
				Write(newlineChar);
			}
		}

		/// <summary>
		/// Flushes the output buffer, in case it contains any unwritten chars in it.
		/// </summary>
		public void Fold()
		{
			// if there is nothing in the buffer, do nothing
			if (buffer.Length > 0)
			{
				// The first pending whitespace is replaced by the fold character so the
				// continuation line starts with it. CRLF goes straight to the stream, bypassing
				// WriteRaw, so the line count is reset by hand.
				buffer[0] = this.foldChar;
				stream.WriteByte((byte)'\r');
				stream.WriteByte((byte)'\n');
				this.lineLength = 0;

				FlushJoinable();
			}
		}
	}
}
