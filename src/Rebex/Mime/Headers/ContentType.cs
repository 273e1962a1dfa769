/*
 * Models a Content-Type header as a lowercased media type plus a parameter collection, and reads
 * and writes it. Parse first gathers every raw name=value pair, then folds RFC 2231 sections
 * (name*, name*0, name*1*, ...) into one parameter per base name through JoinSections, Decode2231
 * and PercentDecode. Encode writes each parameter after a possible line wrap, and WriteValue
 * chooses between a bare token, a quoted string and encoded words.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using qbmws;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// The Content-Type header: a media type and its parameters (RFC 2045 5.1, RFC 2231).
	/// </summary>
	[Serializable]
	internal class ContentType : IHeader
	{
		private readonly string mediaType;
		private readonly MimeParameterCollection parameters = new MimeParameterCollection();

		public ContentType(string mediaType)
		{
			// The media type is stored lowercased, and a missing slash or a slash in first place,
			// as in "text" or "/plain", is rejected.
			mediaType = MimeSyntax.TrimNonEmpty(mediaType, "mediaType").ToLowerInvariant();
			if (mediaType.IndexOf('/') <= 0)
				throw new ArgumentException(MimeErrorMessages.InvalidMediaType, "mediaType");
			this.mediaType = mediaType;
		}

		public string MediaType
		{
			get { return mediaType; }
		}

		public MimeParameterCollection Parameters
		{
			get { return parameters; }
		}

		public string Boundary
		{
			get { return parameters["boundary"]; }
		}

		public string CharSet
		{
			get { return parameters["charset"]; }
		}

		public IHeader Clone()
		{
			ContentType copy = new ContentType(mediaType);
			foreach (var p in parameters)
				copy.parameters.Add(p.Key, p.Value);
			return copy;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(mediaType);
			foreach (var p in parameters)
				sb.Append("; ").Append(p.Key).Append('=').Append(MimeSyntax.Quote(p.Value, '"', '"'));
			return sb.ToString();
		}

		public void Encode(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			writer.Write(mediaType);
			foreach (var p in parameters)
			{
				writer.Write(';');
				HeaderEncoder.WrapLine(writer);
				writer.Write(p.Key);
				writer.Write('=');
				WriteValue(writer, p.Value);
			}
		}

		/// <summary>
		/// Writes a parameter value: a token as it is, other text quoted (RFC 2045 5.1), and text
		/// beyond ASCII as encoded words within quotes.
		/// </summary>
		private static void WriteValue(TextWriter writer, string value)
		{
			// An empty value is never a token, so it goes through MimeSyntax.Quote instead of
			// being written bare.
			bool token = value.Length > 0;
			foreach (char c in value)
			{
				// Any character above '~' switches the whole value to encoded words with no line
				// length limit, wrapped in quotes, and ends the method at once.
				if (c > 126)
				{
					StringWriter encoded = new StringWriter();
					HeaderEncoder.WriteEncodedWords(encoded, value, int.MaxValue);
					writer.Write("\"" + encoded + "\"");
					return;
				}
				if (c <= ' ' || "()<>@,;:\\\"/[]?=".IndexOf(c) >= 0)
					token = false;
			}
			writer.Write(token ? value : MimeSyntax.Quote(value, '"', '"'));
		}

		/// <summary>
		/// Reads "type/subtype; name=value; ...". Parameter values may be quoted, split into
		/// numbered sections (name*0, name*1) and percent-encoded with a charset (name*=utf-8''...).
		/// </summary>
		internal static IHeader Parse(MimeParser reader)
		{
			string type = reader.ReadValue();
			int slash = type.IndexOf('/');
			// Parse also rejects a slash at the end, such as "text/", which the constructor alone
			// would accept.
			if (slash <= 0 || slash == type.Length - 1)
				throw MimeException.AtPosition(reader.Position, MimeErrorMessages.InvalidMediaType);
			ContentType result = new ContentType(type);

			InsertionOrderedDictionary<string, string> sections = new InsertionOrderedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			while (true)
			{
				reader.SkipSymbols(';');
				if (reader.IsEnd)
					break;
				// The name runs up to the next '='; when no '=' is left, the rest of the header is
				// ignored.
				int eq = reader.UnwrappedText.IndexOf('=', reader.Position);
				if (eq < 0)
					break;
				string name = reader.UnwrappedText.Substring(reader.Position, eq - reader.Position).Trim();
				reader.Position = eq + 1;
				reader.SkipSymbols();
				string value = reader.IsEnd ? "" : reader.CurrentChar == '"' ? reader.ReadQuotedString().ToString() : reader.ReadValue();
				// Names compare without case, and only the first value of a repeated name is kept.
				if (name.Length > 0 && !sections.ContainsKey(name))
					sections.Add(name, value);
			}

			foreach (var p in sections)
			{
				string name = p.Key;
				int star = name.IndexOf('*');
				string baseName = star < 0 ? name : name.Substring(0, star);
				// Each base name is added once: after title*0 has produced "title", the later
				// title*1 entry is skipped.
				if (result.parameters.ContainsKey(baseName))
					continue;
				if (star < 0)
				{
					result.parameters.Add(baseName, MimeSyntax.DecodeEncodedWords(p.Value));
					continue;
				}
				result.parameters.Add(baseName, JoinSections(sections, baseName));
			}
			return result;
		}

		private static string JoinSections(InsertionOrderedDictionary<string, string> sections, string baseName)
		{
			// A single "name*" entry takes precedence over numbered sections and carries its own
			// charset prefix.
			string single = sections[baseName + "*"];
			if (single != null)
				return Decode2231(single, true);
			StringBuilder sb = new StringBuilder();
			Encoding charset = null;
			for (int i = 0; ; i++)
			{
				string plain = sections[baseName + "*" + i];
				string encoded = sections[baseName + "*" + i + "*"];
				if (plain == null && encoded == null)
					break;
				if (encoded == null)
				{
					sb.Append(plain);
					continue;
				}
				// Only section 0 may carry the charset prefix: utf-8''%C3%A9 sets UTF-8 and leaves
				// %C3%A9, which decodes to é.
				if (i == 0)
				{
					int q1 = encoded.IndexOf('\'');
					int q2 = q1 < 0 ? -1 : encoded.IndexOf('\'', q1 + 1);
					if (q2 > 0)
					{
						charset = MimeSyntax.FindEncoding(encoded.Substring(0, q1));
						encoded = encoded.Substring(q2 + 1);
					}
				}
				// The charset from section 0 applies to every later encoded section; without one,
				// UTF-8 is used.
				sb.Append(PercentDecode(encoded, charset ?? Encoding.UTF8));
			}
			return sb.ToString();
		}

		private static string Decode2231(string value, bool withCharset)
		{
			Encoding charset = Encoding.UTF8;
			int q1 = value.IndexOf('\'');
			int q2 = q1 < 0 ? -1 : value.IndexOf('\'', q1 + 1);
			if (withCharset && q2 > 0)
			{
				charset = MimeSyntax.FindEncoding(value.Substring(0, q1)) ?? Encoding.UTF8;
				value = value.Substring(q2 + 1);
			}
			return PercentDecode(value, charset);
		}

		private static string PercentDecode(string value, Encoding charset)
		{
			// Each input char yields at most one byte, so value.Length bytes always suffice.
			byte[] bytes = new byte[value.Length];
			int n = 0;
			for (int i = 0; i < value.Length; i++)
			{
				int b;
				// "%41" gives byte 0x41; a '%' not followed by two hex digits is kept as a plain
				// byte.
				if (value[i] == '%' && i + 2 < value.Length
					&& int.TryParse(value.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
				{
					bytes[n++] = (byte)b;
					i += 2;
				}
				else
				{
					// Other characters are cast to a byte, keeping only the low 8 bits of each
					// char.
					bytes[n++] = (byte)value[i];
				}
			}
			return charset.GetString(bytes, 0, n);
		}
	}
}
