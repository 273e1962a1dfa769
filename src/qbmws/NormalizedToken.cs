using System;

namespace qbmws
{
	/// <summary>
	/// Represents unit that is to be encoded.
	/// </summary>
	[Serializable]
	internal class NormalizedToken : TextToken
	{
		private NormalizedToken(string value) : base(value)
		{
		}


		public static PhraseToken Normalize(PhraseToken from)
		{
			string v1 = from.ToString();
			string v2 = MimeSyntax.DecodeEncodedWords(v1);

			// An unchanged value returns the original token, so only a changed value produces a
			// NormalizedToken.
			if (v1 == v2)
			{
				return from;
			}
			else
			{
				return new NormalizedToken(v2);
			}
		}
	}
}
