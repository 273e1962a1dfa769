using System;
using System.IO;
using System.Runtime.InteropServices;

namespace qbmws
{
	/// <summary>
	/// The platform and runtime the library runs on, and checks shared by its I/O code.
	/// </summary>
	internal static class qmyoz
	{
		/// <summary>Windows.</summary>
		public static readonly bool ozocp = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

		/// <summary>Linux.</summary>
		public static readonly bool wjusq = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

		/// <summary>macOS.</summary>
		public static readonly bool egdef = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

		/// <summary>FreeBSD.</summary>
		public static readonly bool kcbgc = RuntimeInformation.IsOSPlatform(OSPlatform.FreeBSD);

		/// <summary>The Mono runtime.</summary>
		public static readonly bool zzywm = Type.GetType("Mono.Runtime") != null;

		/// <summary>
		/// The characters a path may not hold.
		/// </summary>
		public static char[] jqhec()
		{
			return Path.GetInvalidPathChars();
		}

		/// <summary>
		/// Checks the arguments of a read or write into a byte array.
		/// </summary>
		public static void anaxq(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (offset < 0 || offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if (count < 0 || count > buffer.Length - offset)
			{
				throw new ArgumentOutOfRangeException("count");
			}
		}
	}
}
