using System;
using System.IO;
using qbmws;

namespace Rebex.Mime
{
	/// <summary>
	/// A whole MIME message: the top-level entity, parsed from and written to a stream.
	/// </summary>
	internal class MimeMessage : MimeEntity
	{
		/// <summary>
		/// Parses the message from input, read in blocks of bufferSize bytes; input is closed
		/// afterwards unless leaveOpen is set.
		/// </summary>
		internal void Load(Stream input, bool leaveOpen, int bufferSize)
		{
			try
			{
				MimeEntityParser parser = new MimeEntityParser(this);
				parser.Load(input, bufferSize);
			}
			finally
			{
				if (!leaveOpen)
					input.Dispose();
			}

			if (Headers.Count == 0 && Parts.Count == 0 && ContentMessage == null && !HasBody)
				throw new MimeException(MimeErrorMessages.NoHeadersAndNoBody, MimeExceptionStatus.MessageParserError);
		}

		/// <summary>
		/// Writes the message in MIME format.
		/// </summary>
		internal void Save(Stream output)
		{
			using (MimeEntityStream stream = new MimeEntityStream(this, false, false, null))
			{
				stream.CopyTo(output);
			}
		}
	}
}
