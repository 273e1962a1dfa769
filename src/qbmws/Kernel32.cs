/*
 * Declares P/Invoke entry points and struct layouts for Win32 file and directory work in kernel32:
 * enumerating names through a find handle, reading attributes, sizes and times by path, changing
 * an open handle's length, times and buffers, and creating, removing, deleting, moving and copying
 * by path. The structs use sequential layout, so their fields must stay in the native order or
 * every marshalled field after a change shifts. Each import sets SetLastError, so after a false
 * return or an invalid handle the caller reads the error code with Marshal.GetLastWin32Error
 * before any other native call overwrites it.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace qbmws
{
	/// <summary>
	/// Win32 file API (kernel32).
	/// </summary>
	internal static class Kernel32
	{
		/// <summary>INVALID_HANDLE_VALUE.</summary>
		public static readonly IntPtr InvalidHandleValue = new IntPtr(-1);

		/// <summary>GET_FILEEX_INFO_LEVELS.</summary>
		public enum GetFileExInfoLevels
		{
			/// <summary>GetFileExInfoStandard.</summary>
			GetFileExInfoStandard = 0,
		}

		/// <summary>FILETIME.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct FileTime
		{
			/// <summary>Low 32 bits.</summary>
			public uint dwLowDateTime;

			/// <summary>High 32 bits.</summary>
			public uint dwHighDateTime;
		}

		/// <summary>WIN32_FILE_ATTRIBUTE_DATA.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Win32FileAttributeData
		{
			/// <summary>
			/// File attribute flags of the path; the struct as a whole is what GetFileAttributesEx
			/// fills at the standard info level.
			/// </summary>
			public uint dwFileAttributes;

			/// <summary>Creation time.</summary>
			public FileTime ftCreationTime;

			/// <summary>Last access time.</summary>
			public FileTime ftLastAccessTime;

			/// <summary>Last write time.</summary>
			public FileTime ftLastWriteTime;

			/// <summary>Length, high 32 bits.</summary>
			public uint nFileSizeHigh;

			/// <summary>Length, low 32 bits.</summary>
			public uint nFileSizeLow;
		}

		/// <summary>WIN32_FIND_DATA.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct Win32FindData
		{
			/// <summary>
			/// File attribute flags of the entry found by FindFirstFile or FindNextFile.
			/// </summary>
			public uint dwFileAttributes;

			/// <summary>Creation time.</summary>
			public FileTime ftCreationTime;

			/// <summary>Last access time.</summary>
			public FileTime ftLastAccessTime;

			/// <summary>Last write time.</summary>
			public FileTime ftLastWriteTime;

			/// <summary>Length, high 32 bits.</summary>
			public uint nFileSizeHigh;

			/// <summary>Length, low 32 bits.</summary>
			public uint nFileSizeLow;

			/// <summary>
			/// Meaningful only for some attribute combinations; kept so the following fields land
			/// at their native offsets.
			/// </summary>
			public uint dwReserved0;

			/// <summary>
			/// Kept only for layout, like dwReserved0.
			/// </summary>
			public uint dwReserved1;

			/// <summary>File name.</summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;

			/// <summary>
			/// Short 8.3 form of the name; its 14 characters include the terminating null, as
			/// cFileName's 260 do.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
			public string cAlternateFileName;
		}

		/// <summary>
		/// Returns a search handle and fills the first match, or InvalidHandleValue on failure; the
		/// handle must end with FindClose.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr FindFirstFile(string lpFileName, ref Win32FindData lpFindFileData);

		/// <summary>
		/// Fills the next match from the same handle; false with no further matches ends the loop.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FindNextFile(IntPtr hFindFile, ref Win32FindData lpFindFileData);

		/// <summary>
		/// Takes no strings, so it needs no CharSet; call it once per handle from FindFirstFile.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FindClose(IntPtr hFindFile);

		/// <summary>
		/// Size is (nFileSizeHigh &lt;&lt; 32) | nFileSizeLow, e.g. high 1 and low 16 give
		/// 4294967312 bytes.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetFileAttributesEx(string lpFileName, GetFileExInfoLevels fInfoLevelId, out Win32FileAttributeData lpFileInformation);

		/// <summary>
		/// The SafeFileHandle closes the handle when disposed; check IsInvalid before using it.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

		/// <summary>
		/// Moves the file pointer by a 64-bit distance and returns the new position in
		/// lpNewFilePointer.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetFilePointerEx(SafeFileHandle hFile, long liDistanceToMove, out long lpNewFilePointer, FileMoveMethod dwMoveMethod);

		/// <summary>
		/// Cuts or extends the file at the current pointer, so SetFilePointerEx has to run first.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetEndOfFile(SafeFileHandle hFile);

		/// <summary>
		/// Each array passes a pointer to its first FileTime; a null array leaves that time
		/// unchanged.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetFileTime(SafeFileHandle hFile, FileTime[] lpCreationTime, FileTime[] lpLastAccessTime, FileTime[] lpLastWriteTime);

		/// <summary>
		/// Writes buffered data of the handle to the device.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FlushFileBuffers(SafeFileHandle hFile);

		/// <summary>
		/// The null security attributes pointer gives the default security.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CreateDirectory(string lpPathName, IntPtr lpSecurityAttributes);

		/// <summary>
		/// Fails on a directory that still has entries.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool RemoveDirectory(string lpPathName);

		/// <summary>
		/// Deletes a file by path; a directory needs RemoveDirectory.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DeleteFile(string lpFileName);

		/// <summary>
		/// IntPtr.Zero for the progress routine and data moves with no callback.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool MoveFileWithProgress(string lpExistingFileName, string lpNewFileName, IntPtr lpProgressRoutine, IntPtr lpData, uint dwFlags);

		/// <summary>
		/// pbCancel is a pointer to a flag the copy checks; IntPtr.Zero gives no cancelling.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CopyFileEx(string lpExistingFileName, string lpNewFileName, IntPtr lpProgressRoutine, IntPtr lpData, IntPtr pbCancel, uint dwCopyFlags);
	}
}
