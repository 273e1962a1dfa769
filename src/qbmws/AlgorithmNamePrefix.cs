using System;

namespace qbmws
{
	/// <summary>
	/// Tells the key family from an algorithm name by its prefix, ignoring case.
	/// </summary>
	internal static class AlgorithmNamePrefix
	{
		public static bool IsDh(string name)
		{
			return name.StartsWith("dh", StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsRsa(string name)
		{
			return name.StartsWith("rsa", StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsDsa(string name)
		{
			return name.StartsWith("dsa", StringComparison.OrdinalIgnoreCase);
		}
	}
}
