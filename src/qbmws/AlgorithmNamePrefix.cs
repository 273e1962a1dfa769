using System;

namespace qbmws
{
	/// <summary>
	/// Tells the key family from an algorithm name by its prefix, ignoring case.
	/// </summary>
	internal static class AlgorithmNamePrefix
	{
		public static bool ghbzu(string name)
		{
			return name.StartsWith("dh", StringComparison.OrdinalIgnoreCase);
		}

		public static bool rmnqa(string name)
		{
			return name.StartsWith("rsa", StringComparison.OrdinalIgnoreCase);
		}

		public static bool epfpm(string name)
		{
			return name.StartsWith("dsa", StringComparison.OrdinalIgnoreCase);
		}
	}
}
