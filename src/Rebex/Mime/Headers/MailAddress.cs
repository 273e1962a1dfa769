/*
 * Parses and writes one mailbox. The parsing constructor uses the angle-bracket form when a '<'
 * comes before any comma outside quotes; otherwise it reads a bare address and takes a trailing
 * comment as the display name. Encode writes the address alone when there is no display name, else
 * the name, a possible line wrap and the bracketed address.
 */
using System;
using System.IO;
using System.Text;
using qbmws;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// A mailbox: an optional display name and an address (RFC 5322 3.4).
	/// </summary>
	[Serializable]
	internal class MailAddress : IHeader
	{
		private readonly Phrase displayName;
		private readonly AddressSpec address;

		public MailAddress(string address, string displayName)
		{
			this.address = new AddressSpec(MimeSyntax.TrimNonEmpty(address, "address"));
			this.displayName = new Phrase(displayName ?? "");
		}

		/// <summary>
		/// Reads "Name &lt;user@host&gt;", "&lt;user@host&gt;" or "user@host (Name)".
		/// </summary>
		internal MailAddress(MimeParser reader)
		{
			reader.SkipSymbols();
			int start = reader.Position;
			string text = reader.UnwrappedText;
			// Both searches ignore characters inside quotes, so a quoted name such as "Doe, J"
			// before <j@x> is not split at its comma.
			int lt = FindOutsideQuotes(text, start, '<');
			int stop = FindOutsideQuotes(text, start, ',');
			// The '<' counts only when it belongs to this address, not to one after the next
			// comma.
			if (lt >= 0 && (stop < 0 || lt < stop))
			{
				string name = text.Substring(start, lt - start).Trim();
				// adjacent encoded words are decoded together, so a character split between them stays whole
				displayName = name.StartsWith("=?", StringComparison.Ordinal) ? new Phrase(MimeSyntax.DecodeEncodedWords(name)) : Phrase.Parse(new MimeParser(name));
				int gt = text.IndexOf('>', lt);
				if (gt < 0)
					throw MimeException.AtPosition(lt, Invariant.Format(MimeErrorMessages.HeaderEndsPrematurelyExpected, '>'));
				address = new AddressSpec(text.Substring(lt + 1, gt - lt - 1).Trim());
				// The reader is left just past '>', so the caller can go on to the next separator.
				reader.Position = gt + 1;
				return;
			}

			// a bare address, with the display name in a trailing comment
			StringBuilder sb = new StringBuilder();
			string comment = null;
			// A bare address ends at ',' or ';'; whitespace outside quotes is dropped, and only
			// the last comment seen is kept.
			while (!reader.IsEnd && reader.CurrentChar != ',' && reader.CurrentChar != ';')
			{
				char c = reader.CurrentChar;
				if (c == '(')
				{
					comment = reader.ReadComment();
					continue;
				}
				if (c == '"')
				{
					sb.Append(reader.ReadQuotedString().ToString());
					continue;
				}
				reader.ReadChar();
				if (!MimeSyntax.IsWhiteSpace(c))
					sb.Append(c);
			}
			if (sb.Length == 0)
				throw MimeException.AtPosition(start, MimeErrorMessages.InvalidCharacter);
			address = new AddressSpec(sb.ToString());
			// The comment's outer parentheses are cut off before decoding, so "(Sales)" gives the
			// display name Sales.
			displayName = new Phrase(comment == null ? "" : MimeSyntax.DecodeEncodedWords(comment.Substring(1, comment.Length - 2).Trim()));
		}

		private static int FindOutsideQuotes(string text, int start, char c)
		{
			bool quoted = false;
			for (int i = start; i < text.Length; i++)
			{
				// Inside quotes a backslash skips the next character, so an escaped quote does not
				// end the quoted text.
				if (text[i] == '\\' && quoted) { i++; continue; }
				if (text[i] == '"') quoted = !quoted;
				else if (!quoted && text[i] == c) return i;
			}
			return -1;
		}

		internal AddressSpec AddressSpec
		{
			get { return address; }
		}

		public string Address
		{
			get { return address.ToString(); }
		}

		public string DisplayName
		{
			get { return displayName.ToString(); }
		}

		public IHeader Clone()
		{
			// The instance itself is returned; its fields are readonly.
			return this;
		}

		public override string ToString()
		{
			if (displayName.Length == 0)
				return Address;
			return displayName.ToString() + " <" + Address + ">";
		}

		public void Encode(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			if (displayName.Length == 0)
			{
				address.Write(writer, false);
				return;
			}
			displayName.Encode(writer);
			HeaderEncoder.WrapLine(writer);
			address.Write(writer, true);
		}
	}
}
