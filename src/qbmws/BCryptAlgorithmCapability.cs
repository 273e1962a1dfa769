using System;

namespace qbmws
{
	/// <summary>
	/// What a public-key algorithm can do; an algorithm may have several of these.
	/// </summary>
	[Flags]
	internal enum BCryptAlgorithmCapability
	{
		Sign = 1,
		AgreeKey = 2,
		Encrypt = 4,
		Encapsulate = 8,
	}
}
