/*
 * Pairs a header field's name with its parsed value. Parse picks a value parser from the name,
 * matched without regard to case. When that parser throws a MimeException or ArgumentException,
 * the raw text is kept as an Unparsed value instead. Encode writes the field back as one
 * CRLF-ended line.
 */
using System;
using Rebex.Mime.Headers;
using qbmws;

namespace Rebex.Mime
{
	/// <summary>
	/// One header field: its name and its parsed value.
	/// </summary>
	[Serializable]
	internal class MimeHeader
	{
		private readonly string name;
		private IHeader value;

		public MimeHeader(string name, IHeader value)
		{
			// The name goes through MimeSyntax.TrimNonEmpty, but value is stored as given, with no
			// check here.
			this.name = MimeSyntax.TrimNonEmpty(name, "name");
			this.value = value;
		}

		public string Name
		{
			get { return name; }
		}

		public IHeader Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Parses a raw header value by the header's name. A value that does not parse is kept
		/// unparsed, as it came.
		/// </summary>
		internal static MimeHeader Parse(string name, string rawValue)
		{
			MimeParser reader = new MimeParser(rawValue);
			IHeader value;
			try
			{
				// ToLowerInvariant makes the match ignore case, so "Subject" and "SUBJECT" both
				// reach Unstructured.Parse. Any other name falls to Unparsed.
				switch (name.ToLowerInvariant())
				{
					case "content-type": value = ContentType.Parse(reader); break;
					case "content-transfer-encoding": value = ContentTransferEncoding.Parse(reader); break;
					case "from": case "to": case "cc": case "bcc": case "reply-to": case "sender":
					case "resent-from": case "resent-to": case "resent-cc": case "resent-bcc": case "resent-sender":
						value = MailAddressCollection.Parse(reader); break;
					case "message-id": case "content-id": case "resent-message-id": value = MessageId.Parse(reader); break;
					case "in-reply-to": case "references": value = MessageIdCollection.Parse(reader); break;
					case "subject": case "comments": case "content-description": case "thread-topic":
						value = Unstructured.Parse(reader); break;
					case "received": value = Received.Parse(reader); break;
					case "mime-version": value = MimeVersion.Parse(reader); break;
					case "return-path": value = ReturnPath.Parse(reader); break;
					case "content-location": value = ContentLocation.Parse(reader); break;
					default: value = Unparsed.Parse(reader); break;
				}
			}
			catch (Exception ex) when (ex is MimeException || ex is ArgumentException)
			{
				// The fallback reads from a new MimeParser over rawValue, so it does not depend on
				// where the failed reader stopped. Other exception types still propagate.
				value = Unparsed.Parse(new MimeParser(rawValue));
			}
			return new MimeHeader(name, value);
		}

		/// <summary>
		/// Writes "Name: value" and the line end.
		/// </summary>
		public void Encode(JoinableStringWriter writer)
		{
			writer.Write(name);
			writer.Write(": ");
			value.Encode(writer);
			// Every field ends in CRLF, whatever the platform's line end.
			writer.Write("\r\n");
		}

		public override string ToString()
		{
			return name + ": " + value;
		}
	}
}
