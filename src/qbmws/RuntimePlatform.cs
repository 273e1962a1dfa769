using System;
using System.IO;
using System.Runtime.InteropServices;

namespace qbmws
{
	/// <summary>
	/// The platform and runtime the library runs on, and checks shared by its I/O code.
	/// </summary>
	internal static class RuntimePlatform
	{
		/// <summary>Windows.</summary>
		public static readonly bool IsWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

		/// <summary>Linux.</summary>
		public static readonly bool IsLinux = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);

		/// <summary>macOS.</summary>
		public static readonly bool IsMacOS = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

		/// <summary>FreeBSD.</summary>
		public static readonly bool IsFreeBSD = RuntimeInformation.IsOSPlatform(OSPlatform.FreeBSD);

		/// <summary>The Mono runtime.</summary>
		public static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

		/// <summary>
		/// The characters a path may not hold.
		/// </summary>
		public static char[] GetInvalidPathChars()
		{
			return Path.GetInvalidPathChars();
		}

		/// <summary>
		/// Checks the arguments of a read or write into a byte array.
		/// </summary>
		public static void CheckBufferArguments(byte[] buffer, int offset, int count)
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
