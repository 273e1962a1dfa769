using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace qbmws
{
	/// <summary>
	/// Win32 file API (kernel32).
	/// </summary>
	internal static class jfxfk
	{
		/// <summary>INVALID_HANDLE_VALUE.</summary>
		public static readonly IntPtr izgkl = new IntPtr(-1);

		/// <summary>GET_FILEEX_INFO_LEVELS.</summary>
		public enum encks
		{
			/// <summary>GetFileExInfoStandard.</summary>
			sdtts = 0,
		}

		/// <summary>FILETIME.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct cnwxs
		{
			/// <summary>Low 32 bits.</summary>
			public uint dsbie;

			/// <summary>High 32 bits.</summary>
			public uint rflao;
		}

		/// <summary>WIN32_FILE_ATTRIBUTE_DATA.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct pvopa
		{
			public uint baneu;

			/// <summary>Creation time.</summary>
			public cnwxs ljuqb;

			/// <summary>Last access time.</summary>
			public cnwxs jqqvu;

			/// <summary>Last write time.</summary>
			public cnwxs xpheq;

			/// <summary>Length, high 32 bits.</summary>
			public uint jlwny;

			/// <summary>Length, low 32 bits.</summary>
			public uint bnydx;
		}

		/// <summary>WIN32_FIND_DATA.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct itvar
		{
			public uint pmlal;

			/// <summary>Creation time.</summary>
			public cnwxs ndocq;

			/// <summary>Last access time.</summary>
			public cnwxs lziyi;

			/// <summary>Last write time.</summary>
			public cnwxs vdiqn;

			/// <summary>Length, high 32 bits.</summary>
			public uint flaea;

			/// <summary>Length, low 32 bits.</summary>
			public uint ujpaj;

			public uint dwReserved0;

			public uint dwReserved1;

			/// <summary>File name.</summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string hvnyg;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
			public string cAlternateFileName;
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr FindFirstFile(string lpFileName, ref itvar lpFindFileData);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FindNextFile(IntPtr hFindFile, ref itvar lpFindFileData);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FindClose(IntPtr hFindFile);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetFileAttributesEx(string lpFileName, encks fInfoLevelId, out pvopa lpFileInformation);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetFilePointerEx(SafeFileHandle hFile, long liDistanceToMove, out long lpNewFilePointer, FileMoveMethod dwMoveMethod);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetEndOfFile(SafeFileHandle hFile);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetFileTime(SafeFileHandle hFile, cnwxs[] lpCreationTime, cnwxs[] lpLastAccessTime, cnwxs[] lpLastWriteTime);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FlushFileBuffers(SafeFileHandle hFile);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CreateDirectory(string lpPathName, IntPtr lpSecurityAttributes);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool RemoveDirectory(string lpPathName);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeleteFile(string lpFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool MoveFileWithProgress(string lpExistingFileName, string lpNewFileName, IntPtr lpProgressRoutine, IntPtr lpData, uint dwFlags);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CopyFileEx(string lpExistingFileName, string lpNewFileName, IntPtr lpProgressRoutine, IntPtr lpData, IntPtr pbCancel, uint dwCopyFlags);
	}
}
