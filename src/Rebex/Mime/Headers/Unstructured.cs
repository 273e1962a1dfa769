/*
 * Holds a free-text header value. Text from callers is checked for control characters, while
 * parsed or cloned text gets its line breaks normalised instead. Parsing also decodes encoded
 * words.
 */
using System;
using System.IO;

using Rebex;

namespace Rebex.Mime.Headers
{
	[Serializable]
	class Unstructured : IHeader
	{
		readonly string value;


		public Unstructured(string value) :
			this(value, true)
		{
		}


		internal Unstructured(string value, bool validate)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			// Unchecked input has every CR dropped and each LF turned into CRLF, so "a\r\nb" and
			// "a\nb" both become "a\r\nb", and a lone "\r" disappears.
			if (validate)
			{
				qbmws.MimeSyntax.CheckControlChars(value, "value", true);
			}
			else
			{
				// make sure the CRLFs are present without being duplicated

				value = value.Replace("\r", "").Replace("\n", "\r\n");
			}

			this.value = value;
		}


		public IHeader Clone()
		{
			return new Unstructured(value, false);
		}


		public string Value
		{
			get { return value; }
		}


		public override string ToString()
		{
			return value;
		}


		public void Encode(TextWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			qbmws.HeaderEncoder.WriteField(writer, value, true, false, 108);
		}


		static internal IHeader Parse(qbmws.MimeParser reader)
		{
			return new Unstructured(qbmws.MimeSyntax.DecodeEncodedWords(reader.UnwrappedText), false);
		}
	}
}
