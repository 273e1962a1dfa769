using System;
using System.IO;
using System.Runtime.InteropServices;
using Rebex;

#nullable disable

namespace qbmws
{
	internal static class SymbolicLink
	{
		[DllImport("libc", SetLastError = true)]
		private static extern IntPtr readlink(IntPtr path, IntPtr buf, IntPtr bufsize);

		/// <summary>
		/// Gets target of a specified symbolic link.
		/// </summary>
		public static string GetTarget(string path)
		{
			// A result equal to bufferSize is accepted, but readlink then may have truncated the
			// target.
			int bufferSize = 32768;
			byte[] buffer = new byte[bufferSize];

			// passing managed array to unmanaged function which would be collected in the middle
			// MUST: ...or disable GC (use GCHandle with Pinned type)
			GCHandle bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			// readlink expects a NUL-terminated path, so the terminator is appended before
			// encoding to UTF-8.
			GCHandle pathHandle = GCHandle.Alloc(EncodingTools.UTF8.GetBytes(path + "\0"), GCHandleType.Pinned);

			try
			{
				IntPtr result = readlink(pathHandle.AddrOfPinnedObject(), bufferHandle.AddrOfPinnedObject(), new IntPtr(bufferSize));

				// readlink returns -1 on failure. The error code is read through SetLastError
				// right after the call.
				int length = result.ToInt32();
				if ((length < 0) || (length > bufferSize))
				{
					int errorCode = Marshal.GetLastWin32Error();
					throw new IOException("Unable to determine symlink path (error code " + errorCode + ").");
				}

				// readlink does not pass the terminating null character at the end of the string.
				return EncodingTools.UTF8.GetString(buffer, 0, length);
			}
			finally
			{
				// Both handles are freed even if the call throws, so the arrays do not stay
				// pinned.
				bufferHandle.Free();
				pathHandle.Free();
			}
		}
	}
}
