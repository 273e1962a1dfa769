using System;
using System.Globalization;
using System.IO;
using System.Text;
using Rebex.Mime;
using Rebex.Mime.Headers;

namespace qbmws
{
	/// <summary>
	/// Contains shared methods for encoding mail fields.
	/// </summary>
	internal abstract class HeaderEncoder
	{
		/// <summary>
		/// Writes the field to the specified <see cref="TextWriter" />.
		/// </summary>
		public static void WriteField(TextWriter writer, string text, bool validityCheck, bool forceQuotedString, int wrappingThreshold)
		{
			JoinableStringWriter ewriter = writer as JoinableStringWriter;
			int lineLengthModifier;

			// Only a JoinableStringWriter writer wraps; for any other writer the threshold becomes int.MaxValue,
			// so no fold is ever inserted.
			if (ewriter == null)
			{
				wrappingThreshold = int.MaxValue;
				lineLengthModifier = 0;
			}
			else
			{
				lineLengthModifier = ewriter.TotalLength;
			}

			bool quoting = forceQuotedString;
			bool encoding;
			// Text that already contains "=?" is always written as encoded words, so a reader
			// cannot take the raw text for an encoded word.
			encoding = ((text.IndexOf("=?") >= 0));

			bool mustWrap = false;
			if (!encoding)
			{
				StringBuilder sb = new StringBuilder();
				int lineWrappingIndex = -1;
				int quotedCharsCount = 0;
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					if (c == ' ' || c == '\t')
					{
						// This is the last fold point; the break is inserted before the
						// whitespace, so the whitespace starts the continuation line.
						lineWrappingIndex = sb.Length;
					}
					else if (c < ' ' || c > 127)
					{
						encoding = true;
						break;
					}
					else if (!validityCheck)
					{
						if (c == '\"' || c == '\\') // '\\' for '\' character (escape sequence in C#)
						{
							quoting = true;
							quotedCharsCount++;
						}
						else if (!quoting && !MimeSyntax.IsAtext(c))
						{
							quoting = true;
						}
					}

					lineLengthModifier++;
					if (ewriter != null && lineLengthModifier + quotedCharsCount >= wrappingThreshold)
					{
						// On the first overflow with ewriter.HasBufferedData set, the count drops by
						// ewriter.TotalLength and no fold goes into the text; ewriter.Fold runs later,
						// and only if the text is written plain.
						if (!mustWrap && ewriter.HasBufferedData)
						{
							lineWrappingIndex = -1;
							lineLengthModifier -= ewriter.TotalLength;
							mustWrap = true;
							sb.Append(c);
							continue;
							// disregard nececity with quotes
						}
						// With no fold point, or with text that will be quoted, the whole text
						// falls back to encoded words. Otherwise "\r\n" goes in at the fold point,
						// e.g. sb "aaa bbbb" with index 3 becomes "aaa\r\n bbbb" and the count
						// restarts at 10 - 3 - 2 = 5, the length of " bbbb".
						if (lineWrappingIndex == -1 | quoting)
						{
							encoding = true;
							break;
							// there is no 'whitespace' where to wrap
						}
						// inserting line wrap to last safe index
						sb.Insert(lineWrappingIndex, "\r\n");
						// last leg only after linewrap
						lineLengthModifier = sb.Length - lineWrappingIndex - 2;
						// resetting tab-wrapping 
						lineWrappingIndex = -1;
					}
					sb.Append(c);
				}
				// The folded copy is used only for plain output; quoted and encoded output start
				// again from the original text.
				if (!quoting && !encoding)
				{
					if (mustWrap)
					{
						ewriter.Fold();
					}
					text = sb.ToString();
				}
			}

			if (encoding)
			{
				WriteEncodedWords(writer, text, wrappingThreshold);
			}
			else if (quoting)
			{
				writer.Write(MimeSyntax.Quote(text, '"', '"'));
			}
			else
			{
				writer.Write(text);
			}
		}

		/// <summary>
		/// Writes the field to the specified <see cref="TextWriter" />.
		/// </summary>
		public static void WriteEncodedWords(TextWriter writer, string text, int wrappingThreshold)
		{
			JoinableStringWriter eWriter = writer as JoinableStringWriter;

			byte[] bytes;
			Encoding charset = MimeSyntax.ChooseCharset(eWriter != null ? eWriter.StringEncoding : null, null, text, out bytes);
			// The invariant culture keeps the lowercased charset name the same on every system.
			string charsetName = charset.WebName.ToLower(CultureInfo.InvariantCulture);

			// choose shorter encoding (Wikipedia: Comparison of 'B' to 'Q' encodings in UTF-8)
			string base64String = Convert.ToBase64String(bytes, 0, bytes.Length);
			string quotedPrintableString = MimeSyntax.QEncode(bytes, 0, bytes.Length);
			string encoding;
			string encodedString;
			bool useQuotedPrintable;
			// Base64 wins only when strictly shorter; on a tie "Q" is used.
			if (base64String.Length < quotedPrintableString.Length)
			{
				encoding = "B";
				encodedString = base64String;
				useQuotedPrintable = false;
			}
			else
			{
				encoding = "Q";
				encodedString = quotedPrintableString;
				useQuotedPrintable = true;
			}

			// possibly nonencoded part, for instance, property value in a header field
			if (eWriter == null)
			{
				writer.Write("=?");
				writer.Write(charsetName);
				writer.Write("?");
				writer.Write(encoding);
				writer.Write("?");
				writer.Write(encodedString);
				writer.Write("?=");
			}
			// encoded stream (with linewrapping), for instance, body part in MIME message
			else
			{
				wrappingThreshold = Math.Min(96, wrappingThreshold);
				// The threshold is capped at 96, minus 8 and the name lengths; e.g. "utf-8" with
				// "B" gives 96 - (8 + 5 + 1) = 82, which QEncoder cuts further to 76.
				int linewrappingIndex = wrappingThreshold - (8 + charsetName.Length + encoding.Length);
				QEncoder encoder = new QEncoder(text, charset, useQuotedPrintable, linewrappingIndex);
				bool encodedBlock = false;
				string currentChunk = encoder.NextChunk();
				// An empty first chunk means the first character's Base64 alone exceeded the chunk
				// limit; WriteLineBreak('\t') is then called before anything is written.
				if (currentChunk.Length == 0)
				{
					eWriter.WriteLineBreak('\t');
					currentChunk = encoder.NextChunk();
				}
				while (currentChunk != null)
				{
					// An empty chunk announces an overflow block; the open word is closed with
					// "?=" and a space, so the block starts a new encoded word.
					if (currentChunk.Length == 0)
					{
						// to allow continual checking if a token was read
						currentChunk = encoder.NextChunk();
						// closing the encoded part in case that the other part does not fit into line
						if (encodedBlock)
						{
							writer.Write("?=");
							writer.Write(' ');
							encodedBlock = false;
						}
					}
					else
					{
						if (encodedBlock)
						{
							// Where the next chunk and the closing "?=" would pass the threshold,
							// the open word is closed before the chunk is written.
							if (eWriter.TotalLength + currentChunk.Length + 2 > wrappingThreshold)
							{
								writer.Write("?=");
								encodedBlock = false;
								eWriter.WriteLineBreak('\t');
							}
						}
						// A line that holds only the fold character is not broken again, so no
						// header line is made of whitespace alone.
						else if (eWriter.TotalLength > 1 && eWriter.TotalLength >= linewrappingIndex - currentChunk.Length)
						{
							eWriter.WriteLineBreak('\t');
						}

						if (!encodedBlock)
						{
							writer.Write("=?");
							writer.Write(charsetName);
							writer.Write("?");
							writer.Write(encoding);
							writer.Write("?");
							encodedBlock = true;
						}

						writer.Write(currentChunk);
						currentChunk = encoder.NextChunk();
					}
				}
				if (encodedBlock)
					writer.Write("?=");
			}
		}

		/// <summary>
		/// Removes all line wraps from the <see cref="String" />.
		/// </summary>
		public static string RemoveLineWraps(string value)
		{
			// "\n\t" and "\n " both become a tab and any other "\n" is dropped; e.g. "a\n b"
			// becomes "a\tb".
			return value.Replace("\n\t", "\t").Replace("\n ", "\t").Replace("\n", "");
		}

		/// <summary>
		/// Wraps the line.
		/// </summary>
		public static void WrapLine(TextWriter writer)
		{
			JoinableStringWriter eWriter = writer as JoinableStringWriter;
			if (eWriter == null)
			{
				writer.Write(' ');
			}
			else
			{
				eWriter.WriteJoinable(' ', '\t');
			}
		}

		/// <summary>
		/// Writes the header value to the stream.
		/// </summary>
		public static void WriteValue(TextWriter writer, string value, int wrappingThreshold)
		{
			JoinableStringWriter eWriter = writer as JoinableStringWriter;
			if (eWriter == null)
			{
				wrappingThreshold = int.MaxValue;
			}

			// Tabs mark fold points. Empty parts are skipped, but a separator is still written
			// before the next part, so both "a\t\tb" and "a\tb" write "a\r\n\tb" to a JoinableStringWriter
			// writer.
			string[] parts = value.Split('\t');
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i];
				if (part.Length != 0)
				{
					if (i > 0)
					{
						if (eWriter == null)
						{
							writer.Write(' ');
						}
						else
						{
							writer.Write("\r\n\t");
						}
					}
					writer.Write(part);
				}
			}
		}

		/// <summary>
		/// Does some encoding stuff. Encodes a block in set charset.
		/// </summary>
		private class QEncoder
		{
			private readonly Encoder encoder;
			private readonly bool hexEncoding;
			private readonly char[] chars;
			private readonly byte[] buffer;
			private int charIndex;
			private string overflow;
			private int maxChunkLength;

			public QEncoder(string text, Encoding encoding, bool hexEncoding, int linewrappingIndex)
			{
				chars = text.ToCharArray();
				encoder = encoding.GetEncoder();
				this.hexEncoding = hexEncoding;
				charIndex = 0;
				maxChunkLength = Math.Min(linewrappingIndex, 76);
				// bytesUsed can reach maxChunkLength before a character of up to 4 bytes is added,
				// so the buffer needs at least maxChunkLength + 4 bytes.
				buffer = new byte[Math.Max(maxChunkLength * 2, maxChunkLength + 4)];
			}

			public string NextChunk()
			{
				string encodedChunk;
				if (overflow != null) // overflown from the last iteration
				{
					encodedChunk = overflow;
					overflow = null;
					return encodedChunk;
				}
				if (charIndex == chars.Length) // nothing more to encode
				{
					return null;
				}

				int bytesUsed = 0;
				while (true)
				{
					// converting the next character
					int bytesCount = encoder.GetBytes(chars, charIndex, 1, buffer, bytesUsed, charIndex < chars.Length - 1);
					// the current conversion ended up as a replacement character or half of a surrogate pair
					if (bytesCount == 3 && charIndex + 1 < chars.Length
						&& ((buffer[bytesUsed] == 0xEF && buffer[bytesUsed + 1] == 0xBF && buffer[bytesUsed + 2] == 0xBD)
							|| (buffer[bytesUsed] == 0xED && buffer[bytesUsed + 1] == 0xA0 && buffer[bytesUsed + 2] == 0xBD)))
					{
						// reading again, with overflow
						bytesCount = encoder.GetBytes(chars, charIndex, 2, buffer, bytesUsed, charIndex < chars.Length - 1);
						// The retry consumed two chars, so the index advances twice in all.
						charIndex++;
					}

					// proceding to next characters
					charIndex++;
					bytesUsed += bytesCount;

					// No bytes means the encoder is holding part of a character, so the loop takes
					// the next char without ending the chunk.
					if (bytesCount > 0)
					{
						if (hexEncoding)
						{
							return MimeSyntax.QEncode(buffer, 0, bytesUsed);
						}
						// A chunk longer than the limit is kept for the next call, and "" is
						// returned so the caller closes the open word first.
						if (bytesUsed > maxChunkLength)
						{
							overflow = Convert.ToBase64String(buffer, 0, bytesUsed);
							return "";
						}
						// E.g. "abc" gives 3 bytes and the chunk "YWJj".
						if (bytesUsed % 3 == 0 || charIndex == chars.Length)
						{
							break;
							// every 3 bytes convert to 4 base64 chars 
						}
					}
				}

				encodedChunk = Convert.ToBase64String(buffer, 0, bytesUsed);
				return encodedChunk;
			}
		}
	}
}
