using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Rebex.Mime.Headers;
using qbmws;

namespace Rebex.Mime
{
	/// <summary>
	/// A MIME entity: its headers and either a body, subparts (multipart) or an embedded message.
	/// The body is kept as it came, still in its transfer encoding.
	/// </summary>
	internal class MimeEntity
	{
		private const int ChunkLength = 65536;

		private readonly List<MimeHeader> headers = new List<MimeHeader>();
		private readonly List<byte[]> rawHeaders = new List<byte[]>();
		private readonly List<MimeEntity> parts = new List<MimeEntity>();
		private MimeEntity parent;
		private MimeEntity contentMessage;
		private MimeEntity signature;
		private MemoryStream body;
		private MemoryStream rawContent;
		private byte[] preamble;
		private byte[] epilogue;
		private MimeOptions options;
		private Encoding defaultCharset;

		public MimeOptions Options
		{
			get { return options; }
			set { options = value; }
		}

		public Encoding DefaultCharset
		{
			get { return defaultCharset; }
			set { defaultCharset = value; }
		}

		/// <summary>
		/// The multipart entity this one is a part of. Setting it moves the entity to the end of
		/// the new parent's parts.
		/// </summary>
		public MimeEntity Parent
		{
			get { return parent; }
			set
			{
				if (parent != null)
					parent.parts.Remove(this);
				parent = value;
				if (value != null)
					value.parts.Add(this);
			}
		}

		public List<MimeEntity> Parts
		{
			get { return parts; }
		}

		public List<MimeHeader> Headers
		{
			get { return headers; }
		}

		/// <summary>
		/// The embedded message of a message/rfc822 entity, or the signed content of a multipart/signed one.
		/// </summary>
		public MimeEntity ContentMessage
		{
			get { return contentMessage; }
		}

		/// <summary>
		/// The signature part of a multipart/signed entity.
		/// </summary>
		internal MimeEntity Signature
		{
			get { return signature; }
		}

		/// <summary>
		/// Gets the parsed value of the first header of that name, or null.
		/// </summary>
		public IHeader GetHeader(string name)
		{
			foreach (MimeHeader header in headers)
			{
				if (string.Equals(header.Name, name, StringComparison.OrdinalIgnoreCase))
					return header.Value;
			}
			return null;
		}

		/// <summary>
		/// Replaces the headers of that name by one with the given value, or removes them when value is null.
		/// </summary>
		public void SetHeader(string name, IHeader value)
		{
			int index = headers.FindIndex(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
			headers.RemoveAll(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
			if (value != null)
				headers.Insert(index < 0 ? headers.Count : index, new MimeHeader(name, value));
		}

		/// <summary>
		/// The Content-Type; text/plain when the header is missing (RFC 2045 5.2).
		/// </summary>
		public ContentType ContentType
		{
			get { return GetHeader("Content-Type") as ContentType ?? new ContentType("text/plain"); }
			set { SetHeader("Content-Type", value); }
		}

		/// <summary>
		/// The Content-Transfer-Encoding; 7bit when the header is missing.
		/// </summary>
		public ContentTransferEncoding ContentTransferEncoding
		{
			get { return GetHeader("Content-Transfer-Encoding") as ContentTransferEncoding ?? new ContentTransferEncoding(TransferEncoding.SevenBit); }
			set { SetHeader("Content-Transfer-Encoding", value); }
		}

		public bool IsMultipart
		{
			get { return ContentType.MediaType.StartsWith("multipart/", StringComparison.Ordinal); }
		}

		/// <summary>
		/// A message/rfc822 entity, whose content is a message of its own.
		/// </summary>
		internal bool IsEmbeddedMessage
		{
			get { return ContentType.MediaType == "message/rfc822"; }
		}

		/// <summary>
		/// A multipart/signed entity: its first part is the signed content, captured raw, and its
		/// second part the signature.
		/// </summary>
		internal bool IsSigned
		{
			get { return ContentType.MediaType == "multipart/signed"; }
		}

		// ---- parser side (MimeEntityParser) ----

		/// <summary>
		/// Empties the entity before it is parsed into.
		/// </summary>
		internal void Reset()
		{
			headers.Clear();
			rawHeaders.Clear();
			parts.Clear();
			contentMessage = null;
			signature = null;
			body = null;
			rawContent = null;
			preamble = null;
			epilogue = null;
		}

		/// <summary>
		/// Takes the parsing options of the parent entity.
		/// </summary>
		internal void InheritOptions(MimeEntity parentEntity)
		{
			options = parentEntity.options;
			defaultCharset = parentEntity.defaultCharset;
		}

		/// <summary>
		/// Drops header data read but not yet finished.
		/// </summary>
		internal void ClearRawHeaders()
		{
			rawHeaders.Clear();
		}

		/// <summary>
		/// Adds the data of one header field; folded lines are joined by LF.
		/// </summary>
		internal void AddRawHeader(byte[] buffer, int index, int length, Encoding charset)
		{
			byte[] data = new byte[length];
			Buffer.BlockCopy(buffer, index, data, 0, length);
			rawHeaders.Add(data);
		}

		/// <summary>
		/// Decodes and parses the header fields read. Bytes above 127 are read in headerCharset if
		/// given, else in charset, else as UTF-8 when they form valid UTF-8, else as Latin-1.
		/// </summary>
		internal void ParseRawHeaders(Encoding charset, Encoding headerCharset)
		{
			foreach (byte[] data in rawHeaders)
			{
				string line = DecodeHeader(data, headerCharset ?? charset);
				int colon = line.IndexOf(':');
				if (colon <= 0)
					continue;
				string name = line.Substring(0, colon).Trim();
				if (name.Length == 0)
					continue;
				string value = line.Substring(colon + 1);
				if (value.StartsWith(" ", StringComparison.Ordinal))
					value = value.Substring(1);
				headers.Add(MimeHeader.Parse(name, value));
			}
			rawHeaders.Clear();
		}

		private static readonly Encoding StrictUtf8 = new UTF8Encoding(false, true);

		private static string DecodeHeader(byte[] data, Encoding charset)
		{
			if (charset != null)
				return charset.GetString(data);
			foreach (byte b in data)
			{
				if (b > 127)
				{
					try
					{
						return StrictUtf8.GetString(data);
					}
					catch (DecoderFallbackException)
					{
						return EncodingTools.Default.GetString(data);
					}
				}
			}
			return EncodingTools.Default.GetString(data);
		}

		/// <summary>
		/// Starts the body.
		/// </summary>
		internal void StartBody()
		{
			body = new MemoryStream();
		}

		/// <summary>
		/// Appends body data, still in its transfer encoding.
		/// </summary>
		internal void AppendBody(byte[] buffer, int index, int length)
		{
			if (body == null)
				body = new MemoryStream();
			body.Write(buffer, index, length);
		}

		/// <summary>
		/// Ends the body. A charset chosen by a byte order mark is recorded on a text entity that names none.
		/// </summary>
		internal void EndBody(Encoding charset)
		{
			if (charset == null || ContentType.CharSet != null || !ContentType.MediaType.StartsWith("text/", StringComparison.Ordinal))
				return;
			ContentType type = (ContentType)ContentType.Clone();
			type.Parameters.Add("charset", charset.WebName);
			ContentType = type;
		}

		internal void SetPreamble(byte[] buffer, int index, int length)
		{
			preamble = Copy(buffer, index, length);
		}

		internal void SetEpilogue(byte[] buffer, int index, int length)
		{
			epilogue = Copy(buffer, index, length);
		}

		private static byte[] Copy(byte[] buffer, int index, int length)
		{
			byte[] data = new byte[length];
			Buffer.BlockCopy(buffer, index, data, 0, length);
			return data;
		}

		/// <summary>
		/// Sets the embedded message, or the signed content of a multipart/signed entity.
		/// </summary>
		internal void SetContentMessage(MimeEntity content)
		{
			contentMessage = content;
			content.parent = this;
		}

		/// <summary>
		/// Sets the signature part of a multipart/signed entity.
		/// </summary>
		internal void SetSignature(MimeEntity part)
		{
			signature = part;
			part.parent = this;
		}

		/// <summary>
		/// Starts capturing the raw data of this entity.
		/// </summary>
		internal void StartRawCapture()
		{
			rawContent = new MemoryStream();
		}

		/// <summary>
		/// Appends raw data of this entity.
		/// </summary>
		internal void AppendRaw(byte[] buffer, int index, int length)
		{
			if (rawContent != null)
				rawContent.Write(buffer, index, length);
		}

		/// <summary>
		/// Ends the raw capture. The CRLF before the next delimiter belongs to the delimiter, so it is dropped.
		/// </summary>
		internal void EndRawCapture()
		{
			if (rawContent == null)
				return;
			long length = rawContent.Length;
			byte[] data = rawContent.GetBuffer();
			if (length >= 2 && data[length - 2] == 13 && data[length - 1] == 10)
				rawContent.SetLength(length - 2);
		}

		/// <summary>
		/// Sets the embedded message of a message/rfc822 entity.
		/// </summary>
		public void SetContent(MimeMessage message)
		{
			SetContentMessage(message);
		}

		/// <summary>
		/// True when body data was read or set.
		/// </summary>
		internal bool HasBody
		{
			get { return body != null && body.Length > 0; }
		}

		/// <summary>
		/// Returns the body with its transfer encoding undone.
		/// </summary>
		public Stream GetContentStream()
		{
			if (body == null)
				return new MemoryStream(new byte[0], false);
			byte[] data = body.ToArray();
			switch (ContentTransferEncoding.Encoding)
			{
				case TransferEncoding.Base64:
					data = DecodeBase64(data);
					break;
				case TransferEncoding.QuotedPrintable:
					data = DecodeQuotedPrintable(data);
					break;
			}
			return new MemoryStream(data, false);
		}

		/// <summary>
		/// Base64 decoding that skips characters outside the alphabet and stops at the padding.
		/// </summary>
		internal static byte[] DecodeBase64(byte[] data)
		{
			MemoryStream output = new MemoryStream(data.Length * 3 / 4);
			int bits = 0;
			int count = 0;
			foreach (byte b in data)
			{
				int v;
				if (b >= 'A' && b <= 'Z') v = b - 'A';
				else if (b >= 'a' && b <= 'z') v = b - 'a' + 26;
				else if (b >= '0' && b <= '9') v = b - '0' + 52;
				else if (b == '+') v = 62;
				else if (b == '/') v = 63;
				else if (b == '=') break;
				else continue;
				bits = (bits << 6) | v;
				count += 6;
				if (count >= 8)
				{
					count -= 8;
					output.WriteByte((byte)(bits >> count));
				}
			}
			return output.ToArray();
		}

		/// <summary>
		/// Quoted-printable decoding (RFC 2045 6.7): =XX gives the byte, a soft line break ("=" at
		/// the end of a line) joins two lines, and a malformed escape stays as it is.
		/// </summary>
		internal static byte[] DecodeQuotedPrintable(byte[] data)
		{
			MemoryStream output = new MemoryStream(data.Length);
			for (int i = 0; i < data.Length; i++)
			{
				byte b = data[i];
				if (b != '=')
				{
					output.WriteByte(b);
					continue;
				}
				int j = i + 1;
				while (j < data.Length && (data[j] == ' ' || data[j] == '\t'))
					j++;
				if (j < data.Length && (data[j] == '\r' || data[j] == '\n'))
				{
					i = data[j] == '\r' && j + 1 < data.Length && data[j + 1] == '\n' ? j + 1 : j;
					continue;
				}
				if (j == data.Length)
				{
					i = j;
					continue;
				}
				int hi = Hex(i + 1 < data.Length ? data[i + 1] : (byte)0);
				int lo = Hex(i + 2 < data.Length ? data[i + 2] : (byte)0);
				if (hi < 0 || lo < 0)
				{
					output.WriteByte(b);
					continue;
				}
				output.WriteByte((byte)(hi * 16 + lo));
				i += 2;
			}
			return output.ToArray();
		}

		private static int Hex(byte b)
		{
			if (b >= '0' && b <= '9') return b - '0';
			if (b >= 'A' && b <= 'F') return b - 'A' + 10;
			if (b >= 'a' && b <= 'f') return b - 'a' + 10;
			return -1;
		}

		// ---- writer side (MimeEntityStream) ----

		/// <summary>
		/// Makes the entity ready to be written: every multipart entity gets a boundary.
		/// </summary>
		internal void PrepareToWrite()
		{
			if (IsMultipart && string.IsNullOrEmpty(ContentType.Boundary))
			{
				ContentType type = (ContentType)ContentType.Clone();
				type.Parameters["boundary"] = "----=_Part_" + Guid.NewGuid().ToString("N");
				ContentType = type;
			}
			foreach (MimeEntity part in parts)
				part.PrepareToWrite();
			if (contentMessage != null)
				contentMessage.PrepareToWrite();
			if (signature != null)
				signature.PrepareToWrite();
		}

		/// <summary>
		/// Flattens the entity into items for MimeEntityStream: headers, null for a blank line,
		/// strings for lines, byte arrays for raw data and entities for bodies.
		/// </summary>
		internal void Flatten(ArrayList items, bool omitBoundaryAfterPreamble, bool omitInitialBoundary)
		{
			foreach (MimeHeader header in headers)
				items.Add(header);
			items.Add(null);

			if (IsMultipart)
			{
				string boundary = ContentType.Boundary;
				List<MimeEntity> children = parts;
				if (IsSigned && contentMessage != null)
					children = signature == null ? new List<MimeEntity> { contentMessage } : new List<MimeEntity> { contentMessage, signature };

				if (preamble != null && !omitInitialBoundary)
					items.Add(EncodingTools.Default.GetString(preamble));
				for (int i = 0; i < children.Count; i++)
				{
					if (i > 0 || !omitBoundaryAfterPreamble)
						items.Add("--" + boundary);
					MimeEntity child = children[i];
					if (child == contentMessage && rawContent != null)
					{
						items.Add(rawContent.ToArray());
						items.Add(null);
					}
					else
					{
						child.Flatten(items, false, false);
					}
				}
				items.Add("--" + boundary + "--");
				if (epilogue != null)
					items.Add(EncodingTools.Default.GetString(epilogue));
				return;
			}

			if (contentMessage != null && body == null)
			{
				contentMessage.Flatten(items, false, false);
				return;
			}

			items.Add(this);
		}

		private sealed class WriteState
		{
			public Stream Output;
			public int Offset;
		}

		/// <summary>
		/// Writes the body to output. Returns null when it is written whole, else a state for ContinueWriteBody.
		/// </summary>
		internal object StartWriteBody(Stream output)
		{
			return ContinueWriteBody(new WriteState { Output = output });
		}

		/// <summary>
		/// Writes the next part of the body; null once it is all written.
		/// </summary>
		internal object ContinueWriteBody(object state)
		{
			WriteState ws = (WriteState)state;
			if (body == null)
				return null;
			int length = (int)Math.Min(ChunkLength, body.Length - ws.Offset);
			ws.Output.Write(body.GetBuffer(), ws.Offset, length);
			ws.Offset += length;
			return ws.Offset < body.Length ? ws : null;
		}
	}
}
