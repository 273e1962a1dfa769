/*
 * Holds a Received header as one raw string, with no inner structure. Only text passed to the
 * public constructor is checked with CheckAscii. Parsed and cloned text skips that check. Parsing
 * first removes line wraps from the source text, and Encode writes the value with
 * JoinableStringWriter.MaxLineLength.
 */
using System;
using System.IO;

namespace Rebex.Mime.Headers
{
	[Serializable]
	class Received : IHeader
	{
		readonly string data;


		public Received(string data) :
			this(data, true)
		{
		}


		private Received(string data, bool validate)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			if (validate)
			{
				qbmws.MimeSyntax.CheckAscii(data, "data", true);
			}

			this.data = data;
		}


		public IHeader Clone()
		{
			return new Received(data, false);
		}


		public override string ToString()
		{
			return data;
		}


		public void Encode(TextWriter writer)
		{
            if (writer == null)
                throw new ArgumentNullException("writer");

			qbmws.HeaderEncoder.WriteValue(writer, data, JoinableStringWriter.MaxLineLength);
		}


		static internal IHeader Parse(qbmws.MimeParser reader)
		{
			return new Received(qbmws.HeaderEncoder.RemoveLineWraps(reader.SourceText), false);
		}
	}
}
