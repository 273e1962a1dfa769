using System;

namespace qbmws
{
	/// <summary>
	/// Represents unit that is to be encoded.
	/// </summary>
	/// <remarks>
	/// This class provides the implementation for a single atom of the string to be encoded.
	/// </remarks>
	[Serializable]
	internal class AtomToken : PhraseToken
	{
		/// <summary>
		/// Unlike TextToken, the value passes through MimeSyntax.DecodeEncodedWords before it is stored.
		/// </summary>
		public AtomToken(string value) : base(MimeSyntax.DecodeEncodedWords(value))
		{
		}
	}
}
