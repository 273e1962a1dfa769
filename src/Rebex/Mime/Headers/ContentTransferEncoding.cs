/*
 * Holds one Content-Transfer-Encoding value and converts it between the TransferEncoding enum and
 * its header text. Parse maps the header value to an enum member, and ToString and Encode map it
 * back, so each known name is written out again in lowercase.
 */
using System;
using System.IO;
using qbmws;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// The Content-Transfer-Encoding header (RFC 2045 6).
	/// </summary>
	[Serializable]
	internal class ContentTransferEncoding : IHeader
	{
		private readonly TransferEncoding encoding;

		public ContentTransferEncoding(TransferEncoding encoding)
		{
			this.encoding = encoding;
		}

		public TransferEncoding Encoding
		{
			get { return encoding; }
		}

		public IHeader Clone()
		{
			return new ContentTransferEncoding(encoding);
		}

		public override string ToString()
		{
			// SevenBit and any enum value not listed fall to the default and are written as 7bit.
			switch (encoding)
			{
				case TransferEncoding.QuotedPrintable: return "quoted-printable";
				case TransferEncoding.Base64: return "base64";
				case TransferEncoding.EightBit: return "8bit";
				case TransferEncoding.Binary: return "binary";
				default: return "7bit";
			}
		}

		public void Encode(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			writer.Write(ToString());
		}

		/// <summary>
		/// An unknown name reads as 7bit, so the body is kept as it is.
		/// </summary>
		internal static IHeader Parse(MimeParser reader)
		{
			// Matching ignores case, so "Base64" and "BASE64" both give Base64.
			switch (reader.ReadValue().ToLowerInvariant())
			{
				case "quoted-printable": return new ContentTransferEncoding(TransferEncoding.QuotedPrintable);
				case "base64": return new ContentTransferEncoding(TransferEncoding.Base64);
				case "8bit": return new ContentTransferEncoding(TransferEncoding.EightBit);
				case "binary": return new ContentTransferEncoding(TransferEncoding.Binary);
				default: return new ContentTransferEncoding(TransferEncoding.SevenBit);
			}
		}
	}
}
