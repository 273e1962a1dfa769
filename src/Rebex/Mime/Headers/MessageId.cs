using System;
using System.IO;
using qbmws;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// A message identifier such as &lt;id@host&gt; (RFC 5322 3.6.4).
	/// </summary>
	[Serializable]
	internal class MessageId : IHeader
	{
		private readonly string id;

		public MessageId(string id)
		{
			id = MimeSyntax.TrimNonEmpty(id, "id");
			if (id.StartsWith("<") && id.EndsWith(">"))
				id = id.Substring(1, id.Length - 2);
			this.id = id;
		}

		public string Id
		{
			get { return id; }
		}

		public IHeader Clone()
		{
			return new MessageId(id);
		}

		public override string ToString()
		{
			return "<" + id + ">";
		}

		public void Encode(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			writer.Write(ToString());
		}

		/// <summary>
		/// Reads one identifier: the text between '&lt;' and '&gt;', or a bare word when the
		/// brackets are missing. With single set, the rest of the header must be empty.
		/// </summary>
		internal static IHeader ReadId(MimeParser reader, bool single)
		{
			reader.SkipSymbols();
			string id;
			if (!reader.IsEnd && reader.CurrentChar == '<')
			{
				reader.ReadChar();
				int start = reader.Position;
				string text = reader.UnwrappedText;
				int end = text.IndexOf('>', start);
				if (end < 0)
					throw MimeException.AtPosition(start, Invariant.Format(MimeErrorMessages.HeaderEndsPrematurelyExpected, '>'));
				id = text.Substring(start, end - start).Trim();
				reader.Position = end + 1;
			}
			else
			{
				id = reader.ReadValue();
				if (id.Length == 0)
				{
					reader.ReadChar();
					throw MimeException.AtPosition(reader.Position - 1, MimeErrorMessages.InvalidCharacter);
				}
			}

			if (id.Length == 0)
				throw MimeException.AtPosition(reader.Position, MimeErrorMessages.EmptyMessageId);

			if (single)
			{
				reader.SkipSymbols();
				if (!reader.IsEnd)
					throw MimeException.AtPosition(reader.Position, MimeErrorMessages.InvalidCharacter);
			}

			return new MessageId(id);
		}

		internal static IHeader Parse(MimeParser reader)
		{
			return ReadId(reader, true);
		}
	}
}
