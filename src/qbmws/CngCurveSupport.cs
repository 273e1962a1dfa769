using System;

namespace qbmws
{
	/// <summary>
	/// Which curves beyond the NIST ones the platform's CNG provides.
	/// </summary>
	internal static class CngCurveSupport
	{
		/// <summary>
		/// Curves chosen by name (Brainpool, secp256k1) came with Windows 10.
		/// </summary>
		public static bool HasNamedCurves()
		{
			return OperatingSystem.IsWindowsVersionAtLeast(10);
		}

		/// <summary>
		/// Curve25519 came with Windows 10 version 1607 (build 14393).
		/// </summary>
		public static bool HasCurve25519()
		{
			return OperatingSystem.IsWindowsVersionAtLeast(10, 0, 14393);
		}
	}
}
