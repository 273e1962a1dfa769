using System;
using System.Runtime.InteropServices;

namespace qbmws
{
	internal static class MarshalHelper
	{
		/// <summary>
		/// Copies a string as null-terminated UTF-16 into unmanaged memory, which the caller frees
		/// with Marshal.FreeHGlobal.
		/// </summary>
		public static IntPtr StringToHGlobalUni(string value)
		{
			return Marshal.StringToHGlobalUni(value);
		}
	}
}
