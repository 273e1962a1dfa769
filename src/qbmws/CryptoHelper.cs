using System;
using System.Security.Cryptography;

namespace qbmws
{
	internal static class CryptoHelper
	{
		/// <summary>
		/// Whether the Windows CNG library is there to serve the native algorithms.
		/// </summary>
		public static bool IsCngAvailable
		{
			get { return OperatingSystem.IsWindows(); }
		}

		/// <summary>
		/// Whether the system allows FIPS-approved algorithms only.
		/// </summary>
		public static bool UseFipsAlgorithmsOnly
		{
			get { return CryptoConfig.AllowOnlyFipsAlgorithms; }
		}
	}
}
