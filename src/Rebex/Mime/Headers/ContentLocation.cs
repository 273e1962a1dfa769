using System;
using System.IO;
using System.Text;
using Rebex.Mime;
using qbmws;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// Represents the Content-Location header.
	/// </summary>
	[Serializable]
	internal class ContentLocation : IHeader
	{
		#region Instance data

		private readonly string location;

		#endregion

		#region Constructors and disposer/finalizer

		/// <summary>
		/// Creates a new instance of the <see cref="ContentLocation" /> class with the specified location.
		/// </summary>
		/// <param name="location">The target of this reference, either the physical location where the original version of the body part was obtained from or a URL that will provide a location for the content. Mandatory.</param>
		public ContentLocation(string location) : this(MimeSyntax.TrimNonEmpty(location, "location"), true) { }
		/// <summary>
		/// Parse and Clone pass false so that a value read from a message, which may not pass
		/// MimeSyntax.CheckControlChars, still yields a header, and a clone never throws where the original was
		/// accepted.
		/// </summary>
		private ContentLocation(string location, bool validityCheck)
		{
			if (location == null)
				throw new ArgumentNullException(nameof(location));

			if (validityCheck)
				MimeSyntax.CheckControlChars(location, "location", false);

			this.location = location;
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Parses the text representation of the header and creates a new instance of the <see cref="ContentLocation" /> class.
		/// </summary>
		/// <param name="parser">The text representation of the header.</param>
		internal static IHeader Parse(MimeParser parser)
		{

			/*
				Content-Location-specific syntax:

				Content-Location = "Content-Location" ":" FWS Location-Block [
														";" [ Parameters ] ]
				Location-Block = Location / Attribution-Block
				Location = URI / CID-Block
				URI = <Defined in RFC 2396 as "absoluteURI" or "RelativeURI".>
				CID-Block = "CID" ":" Message-ID
				Attribution-Block = "Attribution" ":" Atext
				Message-ID = msg-id
				Atext = atext / quoted-string
				Parameters = Parameter-Name "=" Value
				Value = Parameter-Value / Attribution-Value
				Parameter-Value = ALPHA 31(ALPHA / DIGIT / "-" )
				Attribution-Value = "Content-Origin" / "Email-Sender" /
									"Civil-Authority" / "Local-Authority"

			*/

			/*	reading the Content-Location header itself and "trimming" it
				 - e.g. http://www.example.com/picture%20with%20space.gif  -> http://www.example.com/picture%20with%20space.gif
					 http://www.example.com/3%201415926535897932384626.gif -> http://www.example.com/3%201415926535897932384626.gif
					 (space) itself is an invalid char, but it does not cause to some error when reading the header
			*/
			StringBuilder address = new StringBuilder();

			// Leading whitespace and comments are skipped first, so a comment in front of the
			// location does not end it before it starts.
			parser.SkipSymbols();

			char c;
			while (true)
			{
				if (parser.IsEnd)
					// it has gone through the entire text 
				{
					break;
				}
				c = parser.ReadChar();
				// Reading stops at the first '(' and the rest of the text is dropped, including
				// anything after the comment closes.
				if (c == '(')
					// found comment, it is not a part of the URI
				{
					break;
				}
				// A tab left from a folded line is dropped instead of appended, so the two halves
				// of the value join with no gap.
				if (c == '\t')
				// the whole header will be reseted, so it does not matter 
				{
				// nothing to do 
				}
				else
				{
					address.Append(c);
				}
			}
			string s = address.ToString();
			s = MimeSyntax.DecodeEncodedWords(s);
			// trimming possible '"' or '<' '>' 
			if (s.Length > 2)
			{
				// An enclosing pair of quotes or angle brackets is stripped only when something
				// lies between them; "<a>" becomes "a", while "<>" stays as it is.
				char first = s[0];
				char last = s[s.Length - 1];
				if ((first == '\"' && last == '\"') || (first == '<' && last == '>'))
				{
					s = s.Substring(1, s.Length - 2);
				}
			}

			// areas with control characters will be enveloped into %xx
			address = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				// Space, other control characters and DEL become uppercase hex escapes, e.g. a
				// space becomes "%20"; characters above 0x7F are kept unchanged.
				int value = s[i];
				if (value <= 0x20 || value == 0x7F)
				{
					StringBuilderExtensions.AppendFormatInvariant(address, "%{0:X2}", value);
				}
				else
				{
					// value is acceptable as is
					address.Append(s[i]);
				}
			}
			return new ContentLocation(address.ToString(), false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the value of the <see cref="ContentLocation" /> header.
		/// </summary>
		public string Location
		{
			get { return location; }
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// Creates a copy of the current instance.
		/// </summary>
		public IHeader Clone()
		{
			return new ContentLocation(location, false);
		}

		/// <summary>
		/// Gets the text representation of the <see cref="ContentLocation" /> header.
		/// </summary>
		public override string ToString()
		{
			return location;
		}

		/// <summary>
		/// Writes the text representation of the <see cref="ContentLocation" /> header to the specified <see cref="TextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="TextWriter" /> where the text representation of the <see cref="ContentLocation" /> header will be written to.</param>
		/// <exception cref="ArgumentNullException">The <c>writer</c> is <b>null</b> (<b>Nothing</b> in Visual Basic).</exception>
		public void Encode(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(nameof(writer));

			// validityCheck is true, so the value is never quoted for special characters; only
			// non-ASCII, control characters or "=?" lead to encoded words.
			HeaderEncoder.WriteField(writer, location, true, false, 256);
		}
		#endregion

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		public override int GetHashCode()
		{
			return location.GetHashCode();
		}

		/// <summary>
		/// Determines whether this instance and the specified object are equal.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		public override bool Equals(object obj)
		{
			ContentLocation otherContentLocation = obj as ContentLocation;
			if (otherContentLocation == null)
				return false;

			// The string comparison is case-sensitive and ordinal, which matches the hash code
			// taken from the same string.
			return location.Equals(otherContentLocation.location);
		}
	}
}
