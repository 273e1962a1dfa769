/*
 * Keeps a header value that is not interpreted, as one string. The public constructor checks it
 * with CheckAscii, while parsing and cloning skip that check. Parsing strips line wraps from the
 * source text, and Encode writes the value back with 256 as the line-length argument to
 * WriteValue.
 */
using System;
using System.IO;

using Rebex;

namespace Rebex.Mime.Headers
{
	[Serializable]
	class Unparsed : IHeader
	{
		readonly string value;


		public Unparsed(string value) :
			this(value, true)
		{
		}


		private Unparsed(string value, bool validate)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			if (validate)
			{
				qbmws.MimeSyntax.CheckAscii(value, "value", true);
			}

			this.value = value;
		}


		public IHeader Clone()
		{
			return new Unparsed(value, false);
		}


		public override string ToString()
		{
			return value;
		}


		public void Encode(TextWriter writer)
		{
            if (writer == null)
                throw new ArgumentNullException("writer");

			qbmws.HeaderEncoder.WriteValue(writer, value, 256);
		}


		static internal IHeader Parse(qbmws.MimeParser reader)
		{
			return new Unparsed(qbmws.HeaderEncoder.RemoveLineWraps(reader.SourceText), false);
		}
	}
}
