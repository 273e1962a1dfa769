using System;

namespace qbmws
{
	[Serializable]
	internal class TextToken : PhraseToken
	{
		/// <summary>
		/// Keeps the text exactly as given, unlike AtomToken, which passes it through MimeSyntax.DecodeEncodedWords.
		/// </summary>
		public TextToken(string value)
			: base(value)
		{
		}
	}
}
