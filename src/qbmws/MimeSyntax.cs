using System;
using System.Globalization;
using System.Text;

namespace qbmws
{
	/// <summary>
	/// Character classes of RFC 5322 and RFC 2047 encoded words, shared by the header parsers and writers.
	/// </summary>
	internal static class MimeSyntax
	{
		private const string AtextSymbols = "!#$%&'*+-/=?^_`{|}~";
		private const string Specials = "()<>[]:;@\\,.\"";

		/// <summary>
		/// White space: space, tab, CR or LF.
		/// </summary>
		public static bool IsWhiteSpace(char c)
		{
			return c == ' ' || c == '\t' || c == '\r' || c == '\n';
		}

		/// <summary>
		/// An atext character: ASCII letter, digit or one of !#$%&amp;'*+-/=?^_`{|}~.
		/// </summary>
		public static bool IsAtext(char c)
		{
			return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || AtextSymbols.IndexOf(c) >= 0;
		}

		/// <summary>
		/// One of the specials of RFC 5322.
		/// </summary>
		public static bool IsSpecial(char c)
		{
			return Specials.IndexOf(c) >= 0;
		}

		/// <summary>
		/// A character that can start a word of a phrase: an atom, a quoted string or an encoded word.
		/// </summary>
		public static bool IsWordStart(char c)
		{
			return IsAtext(c) || c == '"' || c >= 128;
		}

		/// <summary>
		/// Reads the quoted string that starts at position, unescaping quoted pairs. Returns the position
		/// after the closing quote, or -1 when there is no quoted string there or it is not closed.
		/// </summary>
		public static int ReadQuotedString(string text, int position, out string quotedText)
		{
			quotedText = null;
			if (position >= text.Length || text[position] != '"')
				return -1;

			StringBuilder sb = new StringBuilder();
			for (int i = position + 1; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					sb.Append(text[++i]);
				}
				else if (c == '"')
				{
					quotedText = sb.ToString();
					return i + 1;
				}
				else if (c != '\r')
				{
					sb.Append(c);
				}
			}
			return -1;
		}

		/// <summary>
		/// Encloses text in the given quotes, escaping backslashes and the quote characters.
		/// </summary>
		public static string Quote(string text, char open, char close)
		{
			StringBuilder sb = new StringBuilder(text.Length + 2);
			sb.Append(open);
			foreach (char c in text)
			{
				if (c == '\\' || c == open || c == close)
					sb.Append('\\');
				sb.Append(c);
			}
			sb.Append(close);
			return sb.ToString();
		}

		/// <summary>
		/// Decodes the RFC 2047 encoded words in text. White space between two adjacent encoded
		/// words is dropped, and adjacent words in one charset are decoded together, so a character
		/// split between them stays whole. A word that cannot be decoded stays as it is.
		/// </summary>
		public static string DecodeEncodedWords(string text)
		{
			if (text == null || text.IndexOf("=?", StringComparison.Ordinal) < 0)
				return text;

			StringBuilder sb = new StringBuilder(text.Length);
			System.IO.MemoryStream pending = new System.IO.MemoryStream();
			Encoding pendingCharset = null;
			int pos = 0;
			bool afterWord = false;
			while (pos < text.Length)
			{
				int start = text.IndexOf("=?", pos, StringComparison.Ordinal);
				Encoding charset = null;
				byte[] bytes = null;
				int end = -1;
				if (start >= 0)
					bytes = DecodeWord(text, start, out end, out charset);
				string between = text.Substring(pos, (bytes == null ? (start < 0 ? text.Length : start + 2) : start) - pos);
				bool dropBetween = bytes != null && afterWord && between.Trim().Length == 0;
				if (pendingCharset != null && !(dropBetween && charset.WebName == pendingCharset.WebName))
				{
					sb.Append(pendingCharset.GetString(pending.ToArray()));
					pending.SetLength(0);
					pendingCharset = null;
				}
				if (!dropBetween)
					sb.Append(between);
				pos += between.Length;
				if (bytes == null)
				{
					afterWord = false;
					continue;
				}
				pending.Write(bytes, 0, bytes.Length);
				pendingCharset = charset;
				pos = end;
				afterWord = true;
			}
			if (pendingCharset != null)
				sb.Append(pendingCharset.GetString(pending.ToArray()));
			return sb.ToString();
		}

		private static byte[] DecodeWord(string text, int start, out int end, out Encoding charset)
		{
			end = -1;
			charset = null;
			int q1 = text.IndexOf('?', start + 2);
			if (q1 < 0) return null;
			int q2 = text.IndexOf('?', q1 + 1);
			if (q2 != q1 + 2) return null;
			int q3 = text.IndexOf("?=", q2 + 1, StringComparison.Ordinal);
			if (q3 < 0) return null;

			string charsetName = text.Substring(start + 2, q1 - start - 2);
			// RFC 2231 allows a language after '*'
			int star = charsetName.IndexOf('*');
			if (star >= 0) charsetName = charsetName.Substring(0, star);
			char encoding = char.ToUpperInvariant(text[q1 + 1]);
			string payload = text.Substring(q2 + 1, q3 - q2 - 1);
			if (payload.IndexOf(' ') >= 0) return null;

			charset = FindEncoding(charsetName);
			if (charset == null) return null;

			byte[] bytes;
			try
			{
				if (encoding == 'B')
					bytes = Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='));
				else if (encoding == 'Q')
					bytes = QDecode(payload);
				else
					return null;
			}
			catch (FormatException)
			{
				return null;
			}

			end = q3 + 2;
			return bytes;
		}

		private static byte[] QDecode(string payload)
		{
			byte[] bytes = new byte[payload.Length];
			int n = 0;
			for (int i = 0; i < payload.Length; i++)
			{
				char c = payload[i];
				if (c == '_')
					bytes[n++] = 32;
				else if (c == '=' && i + 2 < payload.Length
					&& int.TryParse(payload.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int b))
				{
					bytes[n++] = (byte)b;
					i += 2;
				}
				else
					bytes[n++] = (byte)c;
			}
			Array.Resize(ref bytes, n);
			return bytes;
		}

		/// <summary>
		/// Returns the encoding of the given charset name, or null when it is unknown.
		/// </summary>
		public static Encoding FindEncoding(string charsetName)
		{
			if (string.IsNullOrEmpty(charsetName))
				return null;
			try
			{
				return Encoding.GetEncoding(charsetName.Trim().Trim('"'));
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		/// <summary>
		/// Chooses the charset for encoding text: the preferred one when it can hold every
		/// character, else the fallback under the same rule, else UTF-8. The bytes are returned too.
		/// </summary>
		public static Encoding ChooseCharset(Encoding preferred, Encoding fallback, string text, out byte[] bytes)
		{
			foreach (Encoding candidate in new[] { preferred, fallback })
			{
				if (candidate == null)
					continue;
				bytes = candidate.GetBytes(text);
				if (candidate.GetString(bytes) == text)
					return candidate;
			}
			bytes = Encoding.UTF8.GetBytes(text);
			return Encoding.UTF8;
		}

		/// <summary>
		/// Q-encodes bytes for an encoded word (RFC 2047 4.2): space becomes '_', and bytes other than
		/// letters, digits and !*+-/ become =XX.
		/// </summary>
		public static string QEncode(byte[] bytes, int index, int count)
		{
			StringBuilder sb = new StringBuilder(count * 3);
			for (int i = index; i < index + count; i++)
			{
				byte b = bytes[i];
				if (b == 32)
					sb.Append('_');
				else if ((b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || "!*+-/".IndexOf((char)b) >= 0)
					sb.Append((char)b);
				else
					sb.Append('=').Append(b.ToString("X2", CultureInfo.InvariantCulture));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Checks that value is plain ASCII without control characters other than tab, and CRLF
		/// when allowLineBreaks is set.
		/// </summary>
		public static void CheckAscii(string value, string paramName, bool allowLineBreaks)
		{
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] > 126)
					throw new ArgumentException("Not an ASCII string.", paramName);
			}
			CheckControlChars(value, paramName, allowLineBreaks);
		}

		/// <summary>
		/// Checks that value holds no control characters other than tab, and CR or LF when
		/// allowLineBreaks is set.
		/// </summary>
		public static void CheckControlChars(string value, string paramName, bool allowLineBreaks)
		{
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (c == '\t' || (allowLineBreaks && (c == '\r' || c == '\n')))
					continue;
				if (c < 32 || c == 127)
					throw new ArgumentException(Invariant.Format("Invalid character (0x{1:X2}) at position {0}.", i, (int)c), paramName);
			}
		}

		/// <summary>
		/// Returns value trimmed; null or blank values are rejected.
		/// </summary>
		public static string TrimNonEmpty(string value, string paramName)
		{
			if (value == null)
				throw new ArgumentNullException(paramName);
			value = value.Trim();
			if (value.Length == 0)
				throw new ArgumentException("The value is empty.", paramName);
			return value;
		}
	}
}
