using System;

namespace qbmws
{
	/// <summary>
	/// What a public-key algorithm can do; an algorithm may have several of these.
	/// </summary>
	[Flags]
	internal enum BCryptAlgorithmCapability
	{
		saptx = 1,
		jxruz = 2,
		aoukw = 4,
		vuzlx = 8,
	}
}
