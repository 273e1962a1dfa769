/*
 * Filesystem backend that carries out each operation through Win32 calls on paths first rewritten
 * into extended-length form. A listing wraps a native search handle in an enumerator that yields
 * one entry per GetNext call and closes the handle once the entries run out. Attribute and find
 * data are turned into ItemInfo, and opened files become streams over the raw handle. Native
 * failures that aren't treated as an empty or missing result are thrown as a FileSystemException,
 * whose status and message ResolveError derives from the error code.
 */
using Microsoft.Win32.SafeHandles;
using Rebex.IO;
using Rebex.IO.FileSystem;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace qbmws
{
	internal class Win32FileSystem : FileSystemBase
	{
		/// <summary>
		/// Reads entries lazily. The first entry already comes from FindFirstFile, so the handle
		/// and its data must be filled in before the first GetNext call.
		/// </summary>
		private class FindEnumerator : IExtensionHolder, IMailConverter
		{
			private FindHandle search;

			public FindEnumerator(FindHandle handle)
			{
				search = handle;
			}

			public void SetInfo(ItemInfo info)
			{
			}

			[SecuritySafeCritical]
			public ItemInfo GetNext()
			{
				// A zero handle here means List found nothing or the search already ended, so the
				// enumeration stays empty.
				if (Win32FileSystem.IsInvalidHandle(search.Handle))
				{
					return null;
				}
				do
				{
					// The first call hands out the entry FindFirstFile already placed in Data, and
					// only later calls advance the search.
					if (search.Started)
					{
						if (!Kernel32.FindNextFile(search.Handle, ref search.Data))
						{
							// Running out of entries is the normal end: the handle is closed and
							// null is returned, while any other error is thrown.
							if (Marshal.GetLastWin32Error() != (int)ErrorCode.NoMoreFiles)
							{
								throw Win32FileSystem.LastErrorException();
							}
							search.Close();
							return null;
						}
					}
					else
					{
						search.Started = true;
					}
				}
				while ((search.Data.dwFileAttributes & 0x1000) != 0);
				return Win32FileSystem.FromFindData(ref search.Data, null);
			}

			public void Close(bool disposing)
			{
				search.Close();
			}
		}

		/// <summary>
		/// Owns the native search handle and the find-data buffer that is reused for each entry.
		/// The finalizer releases the handle if Close is never called.
		/// </summary>
		private class FindHandle
		{
			public IntPtr Handle;

			public Kernel32.Win32FindData Data;

			public bool Started;

			public void Close()
			{
				Release(true);
			}

			[SecuritySafeCritical]
			private void Release(bool disposing)
			{
				if (!Win32FileSystem.IsInvalidHandle(Handle))
				{
					Kernel32.FindClose(Handle);
				}
				if (disposing)
				{
					// Zeroing the handle makes a repeated Close skip FindClose, because
					// IsInvalidHandle then reports the handle as invalid.
					Handle = IntPtr.Zero;
					GC.SuppressFinalize(this);
				}
			}

			~FindHandle()
			{
				Release(disposing: false);
			}
		}

		/// <summary>
		/// Origin of Win32 file times. DateTime ticks and file-time units are both 100 ns, so
		/// converting between them is a plain tick offset.
		/// </summary>
		private static readonly DateTime FileTimeEpoch = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static readonly PathSyntax PathFormat = new PathSyntax('\\', '/', ':', false, true, RuntimePlatform.GetInvalidPathChars(), false);

		private readonly uint share;

		private readonly uint readOnlyShare;

		public Win32FileSystem()
			: this(FileShare.Read, FileShare.None)
		{
		}

		public Win32FileSystem(FileShare share, FileShare readOnlyShare)
		{
			// Masking with 7 keeps only the Read, Write and Delete share flags and drops
			// Inheritable and any other bits.
			this.share = (uint)share & 7u;
			this.readOnlyShare = (uint)readOnlyShare & 7u;
		}

		private static bool IsInvalidHandle(IntPtr handle)
		{
			// Both zero and -1 count as invalid. -1 is what a failed search returns, and List
			// stores zero when there was nothing to find.
			long value = handle.ToInt64();
			if (value != 0L)
			{
				return value == -1;
			}
			return true;
		}

		/// <summary>
		/// Applies only the fields flagged in info.Fields. The length is set first, then the three
		/// times in one SetFileTime call, which is skipped when no time is flagged.
		/// </summary>
		[SecuritySafeCritical]
		internal static void SetItemInfo(SafeFileHandle handle, ItemInfo info)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			if ((info.Fields & ItemInfoFields.Length) != 0)
			{
				// Remembers the current file pointer so it can be restored after SetEndOfFile,
				// which cuts or extends the file at the pointer.
				if (!Kernel32.SetFilePointerEx(handle, 0L, out long position, FileMoveMethod.Current))
				{
					throw LastErrorException();
				}
				long length = info.Length;
				if (position != length && !Kernel32.SetFilePointerEx(handle, length, out _, FileMoveMethod.Begin))
				{
					throw LastErrorException();
				}
				if (!Kernel32.SetEndOfFile(handle))
				{
					throw LastErrorException();
				}
				if (position != length)
				{
					// A pointer that lay past the new end is moved to the end; otherwise it goes
					// back to where it was. For example, pointer 100 with new length 40 leaves the
					// pointer at 40, while pointer 10 with length 40 returns it to 10.
					if ((position >= length) ? !Kernel32.SetFilePointerEx(handle, 0L, out _, FileMoveMethod.End) : !Kernel32.SetFilePointerEx(handle, position, out _, FileMoveMethod.Begin))
					{
						throw LastErrorException();
					}
				}
			}
			// A null array leaves that time unchanged, so times that aren't flagged keep their
			// current values.
			Kernel32.FileTime[] creationTime = (((info.Fields & ItemInfoFields.CreationTime) != 0) ? new Kernel32.FileTime[1]
			{
				ToFileTime(info.CreationTime)
			} : null);
			Kernel32.FileTime[] lastAccessTime = (((info.Fields & ItemInfoFields.LastAccessTime) != 0) ? new Kernel32.FileTime[1]
			{
				ToFileTime(info.LastAccessTime)
			} : null);
			Kernel32.FileTime[] lastWriteTime = (((info.Fields & ItemInfoFields.LastWriteTime) != 0) ? new Kernel32.FileTime[1]
			{
				ToFileTime(info.LastWriteTime)
			} : null);
			if (creationTime != null || lastAccessTime != null || lastWriteTime != null)
			{
				if (!Kernel32.SetFileTime(handle, creationTime, lastAccessTime, lastWriteTime))
				{
					throw LastErrorException();
				}
			}
		}

		[SecuritySafeCritical]
		internal static void Flush(SafeFileHandle handle)
		{
			if (!Kernel32.FlushFileBuffers(handle))
			{
				throw LastErrorException();
			}
		}

		private static Kernel32.FileTime ToFileTime(DateTime time)
		{
			// Times before the 1601 origin are clamped to it, because a file time can't be
			// negative.
			long ticks = time.ToUniversalTime().Ticks - FileTimeEpoch.Ticks;
			if (ticks < 0)
			{
				ticks = 0L;
			}
			// The 64-bit tick count is split into two 32-bit halves. For example, 0x100000005
			// gives high 1 and low 5, and FromFileTime joins them back the same way.
			return new Kernel32.FileTime
			{
				dwHighDateTime = (uint)(ticks >> 32),
				dwLowDateTime = (uint)(ticks & 0xFFFFFFFFu)
			};
		}

		private static DateTime FromFileTime(Kernel32.FileTime fileTime)
		{
			long ticks = fileTime.dwHighDateTime;
			ticks = (ticks << 32) + fileTime.dwLowDateTime;
			return FileTimeEpoch.AddTicks(ticks);
		}

		private static ItemInfo FromAttributeData(ref Kernel32.Win32FileAttributeData data, string name)
		{
			DateTime creationTime = FromFileTime(data.ftCreationTime);
			DateTime lastWriteTime = FromFileTime(data.ftLastWriteTime);
			DateTime lastAccessTime = FromFileTime(data.ftLastAccessTime);
			long length = data.nFileSizeHigh;
			length = (length << 32) + data.nFileSizeLow;
			// The device bit takes priority over the directory bit, and an item with neither bit
			// set is a file.
			ItemType type = ((((data.dwFileAttributes & 0x40) != 0) ? ItemType.Device : (((data.dwFileAttributes & 0x10) == 0) ? ItemType.File : ItemType.Directory)));
			// Only the bits in mask 0x627 are kept, and they are cast straight to ItemAttributes,
			// so those enum values use the same bit positions.
			ItemAttributes attributes = (ItemAttributes)(data.dwFileAttributes & 0x627);
			return new ItemInfo(type, attributes, name, length, creationTime, lastWriteTime, lastAccessTime);
		}

		private static ItemInfo FromFindData(ref Kernel32.Win32FindData data, string name)
		{
			DateTime creationTime = FromFileTime(data.ftCreationTime);
			DateTime lastWriteTime = FromFileTime(data.ftLastWriteTime);
			DateTime lastAccessTime = FromFileTime(data.ftLastAccessTime);
			long length = data.nFileSizeHigh;
			length = (length << 32) + data.nFileSizeLow;
			ItemType type = ((((data.dwFileAttributes & 0x40) != 0) ? ItemType.Device : (((data.dwFileAttributes & 0x10) == 0) ? ItemType.File : ItemType.Directory)));
			// Find data carries its own file name, which is used when no name is passed, as
			// GetNext does.
			if (name == null)
			{
				name = data.cFileName;
			}
			ItemAttributes attributes = (ItemAttributes)(data.dwFileAttributes & 0x627);
			return new ItemInfo(type, attributes, name, length, creationTime, lastWriteTime, lastAccessTime);
		}

		/// <summary>
		/// Rejects invalid characters, turns forward slashes into backslashes and adds the
		/// extended-length prefix. For example, C:/a/b becomes \\?\C:\a\b, a network path
		/// \\srv\share becomes \\?\UNC\srv\share, and a path that already starts with \\?\ is
		/// returned unchanged.
		/// </summary>
		private string ToLongPath(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			if (PathFormat.HasInvalidChars(path))
			{
				throw new FileSystemException(FilesystemExceptionStatus.InvalidPath, "Path contains invalid characters.");
			}
			path = path.Replace('/', '\\');
			if (path.StartsWith("\\\\"))
			{
				if (path.StartsWith("\\\\?\\"))
				{
					return path;
				}
				// Substring(1) drops one of the two leading backslashes, so the one that remains
				// separates UNC from the server name.
				return "\\\\?\\UNC" + path.Substring(1);
			}
			return "\\\\?\\" + path;
		}

		[SecuritySafeCritical]
		public override IExtensionHolder List(string path, string mask)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			if (mask == null || mask.Length == 0)
			{
				mask = "*";
			}
			if (!path.EndsWith("\\"))
			{
				path += "\\";
			}
			path += mask;
			FindHandle search = new FindHandle();
			search.Handle = Kernel32.FindFirstFile(path, ref search.Data);
			if (search.Handle == Kernel32.InvalidHandleValue)
			{
				int lastWin32Error = Marshal.GetLastWin32Error();
				// Finding no match is not an error: the handle is set to zero and the enumerator
				// yields nothing, while every other error is thrown.
				switch (lastWin32Error)
				{
				default:
					throw CreateException((ErrorCode)lastWin32Error);
				case (int)ErrorCode.FileNotFound:
				case (int)ErrorCode.NoMoreFiles:
					break;
				}
				search.Handle = IntPtr.Zero;
			}
			return new FindEnumerator(search);
		}

		[SecuritySafeCritical]
		public override ItemInfo GetInfo(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			// Missing items, and items blocked by a sharing violation, are reported as null rather
			// than thrown.
			if (!Kernel32.GetFileAttributesEx(path, Kernel32.GetFileExInfoLevels.GetFileExInfoStandard, out var pFileInformation))
			{
				int lastWin32Error = Marshal.GetLastWin32Error();
				switch (lastWin32Error)
				{
				case (int)ErrorCode.FileNotFound:
				case (int)ErrorCode.PathNotFound:
				case (int)ErrorCode.SharingViolation:
					return null;
				default:
					throw LastErrorException();
				}
			}
			// The name is everything after the last backslash of the long path, for example b.txt
			// for \\?\C:\a\b.txt.
			int separatorIndex = path.LastIndexOf('\\');
			string name = path.Substring(separatorIndex + 1);
			return FromAttributeData(ref pFileInformation, name);
		}

		public override ISyncStream Open(string path, FileOpenMode mode, QualityOfProtection access)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			FileSystemBase.CheckOpenArguments(mode, access);
			path = ToLongPath(path);
			return OpenFile(path, mode, access);
		}

		[SecuritySafeCritical]
		private ISyncStream OpenFile(string path, FileOpenMode mode, QualityOfProtection access)
		{
			uint desiredAccess = 0u;
			// A write open uses only the base share value, while a read-only open adds
			// readOnlyShare on top, so a reader may allow more sharing than a writer.
			uint shareMode = share;
			if ((access & QualityOfProtection.Read) != 0)
			{
				desiredAccess |= 0x80000000u;
			}
			if ((access & QualityOfProtection.Write) != 0)
			{
				desiredAccess |= 0x40000000u;
			}
			else
			{
				shareMode |= readOnlyShare;
			}
			// 0x40000080 is the normal attribute plus overlapped I/O, which the asynchronous
			// FileStream that DotNetFile wraps around the handle needs.
			SafeFileHandle safeFileHandle = Kernel32.CreateFile(path, desiredAccess, shareMode, IntPtr.Zero, (uint)mode, 0x40000080u, IntPtr.Zero);
			// A failed CreateFile returns an invalid handle rather than throwing, so the last
			// error is turned into an exception here.
			if (safeFileHandle.IsInvalid)
			{
				throw LastErrorException();
			}
			return new DotNetFile(safeFileHandle, access);
		}

		[SecuritySafeCritical]
		public override void CreateDirectory(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			if (!Kernel32.CreateDirectory(path, IntPtr.Zero))
			{
				throw LastErrorException();
			}
		}

		[SecuritySafeCritical]
		public override void DeleteDirectory(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			if (!Kernel32.RemoveDirectory(path))
			{
				throw CreateException((ErrorCode)Marshal.GetLastWin32Error());
			}
		}

		[SecuritySafeCritical]
		public override void DeleteFile(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			if (!Kernel32.DeleteFile(path))
			{
				throw LastErrorException();
			}
		}

		[SecuritySafeCritical]
		public override void SetInfo(string path, ItemInfo info)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			path = ToLongPath(path);
			// Only length and time changes are applied, and any other fields in info are ignored.
			if ((info.Fields & (ItemInfoFields.Length | ItemInfoFields.CreationTime | ItemInfoFields.LastWriteTime | ItemInfoFields.LastAccessTime)) != 0)
			{
				if (!Kernel32.GetFileAttributesEx(path, Kernel32.GetFileExInfoLevels.GetFileExInfoStandard, out var pFileInformation))
				{
					throw LastErrorException();
				}
				// Directories are left untouched without an error. Only files are opened, with
				// write access, to apply the change.
				if ((pFileInformation.dwFileAttributes & 0x10) == 0)
				{
					ISyncStream stream = OpenFile(path, FileOpenMode.Open, QualityOfProtection.Write);
					try
					{
						stream.SetInfo(info);
					}
					finally
					{
						stream.Close(true);
					}
				}
			}
		}

		public override void CopyFile(string sourcePath, string targetPath)
		{
			CopyOrMove(false, sourcePath, targetPath);
		}

		public override void Move(string sourcePath, string targetPath)
		{
			CopyOrMove(true, sourcePath, targetPath);
		}

		[SecuritySafeCritical]
		private void CopyOrMove(bool move, string sourcePath, string targetPath)
		{
			if (sourcePath == null)
			{
				throw new ArgumentNullException("sourcePath");
			}
			if (targetPath == null)
			{
				throw new ArgumentNullException("targetPath");
			}
			sourcePath = ToLongPath(sourcePath);
			targetPath = ToLongPath(targetPath);
			Kernel32.Win32FileAttributeData pFileInformation;
			// Only a copy checks the source first, because a directory source is refused for
			// copying, while a move goes straight to the native call.
			if (!move)
			{
				if (!Kernel32.GetFileAttributesEx(sourcePath, Kernel32.GetFileExInfoLevels.GetFileExInfoStandard, out pFileInformation))
				{
					throw LastErrorException();
				}
				if ((pFileInformation.dwFileAttributes & 0x10) != 0)
				{
					throw new NotSupportedException("COPY is not supported for directories.");
				}
			}
			// An existing target is refused with FileExists before any native copy or move runs.
			if (Kernel32.GetFileAttributesEx(targetPath, Kernel32.GetFileExInfoLevels.GetFileExInfoStandard, out pFileInformation))
			{
				throw CreateException(ErrorCode.FileExists);
			}
			// The last error must be read right after the failed lookup. Only the not-found codes
			// mean the target is free to use.
			int lastWin32Error = Marshal.GetLastWin32Error();
			if (lastWin32Error != (int)ErrorCode.FileNotFound && lastWin32Error != (int)ErrorCode.PathNotFound)
			{
				throw LastErrorException();
			}
			// The parent must exist and be a directory, or PathNotFound is raised. For example,
			// for \\?\C:\x.txt the parent is \\?\C:, which ends in the volume separator and is
			// therefore queried as \\?\C:\.
			int separatorIndex = targetPath.LastIndexOf('\\');
			string parentPath = targetPath.Substring(0, separatorIndex);
			parentPath = EnsureVolumeRoot(parentPath);
			if (Kernel32.GetFileAttributesEx(parentPath, Kernel32.GetFileExInfoLevels.GetFileExInfoStandard, out pFileInformation))
			{
				if ((pFileInformation.dwFileAttributes & 0x10) == 0)
				{
					throw CreateException(ErrorCode.PathNotFound);
				}
			}
			else
			{
				throw LastErrorException();
			}
			if (move)
			{
				if (!Kernel32.MoveFileWithProgress(sourcePath, targetPath, IntPtr.Zero, IntPtr.Zero, 0u))
				{
					throw LastErrorException();
				}
			}
			else if (!Kernel32.CopyFileEx(sourcePath, targetPath, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0u))
			{
				throw LastErrorException();
			}
		}

		private string EnsureVolumeRoot(string path)
		{
			if (path[path.Length - 1] != PathFormat.VolumeSeparator)
			{
				return path;
			}
			return path + PathFormat.DirectorySeparator;
		}

		[SecuritySafeCritical]
		private static Exception LastErrorException()
		{
			return CreateException((ErrorCode)Marshal.GetLastWin32Error());
		}

		private static Exception CreateException(ErrorCode error)
		{
			return CreateException(error, null);
		}

		private static Exception CreateException(ErrorCode error, Exception innerException)
		{
			string message = ResolveError(error, out var status);
			return new FileSystemException(status, (int)error, message, innerException);
		}

		internal static string GetErrorMessage(int error, out FilesystemExceptionStatus status)
		{
			return ResolveError((ErrorCode)error, out status);
		}

		/// <summary>
		/// Maps a Win32 code to a status and in most cases takes the message from GetStatusMessage.
		/// Two codes get their own text: code 0 gives Unspecified with a note that the error is
		/// unknown, and FilenameExceedsRange gives InvalidPath with a note about path length. Codes
		/// that aren't listed become Unspecified.
		/// </summary>
		private static string ResolveError(ErrorCode error, out FilesystemExceptionStatus status)
		{
			switch (error)
			{
			default:
				status = FilesystemExceptionStatus.Unspecified;
				break;
			case ErrorCode.FileExists:
			case ErrorCode.AlreadyExists:
				status = FilesystemExceptionStatus.AlreadyExists;
				break;
			case default(ErrorCode):
				status = FilesystemExceptionStatus.Unspecified;
				return "Unable to determine error.";
			case ErrorCode.WriteFault:
				status = FilesystemExceptionStatus.WriteFault;
				break;
			case ErrorCode.DirectoryNotEmpty:
				status = FilesystemExceptionStatus.DirectoryNotEmpty;
				break;
			case ErrorCode.SeekError:
				status = FilesystemExceptionStatus.SeekFault;
				break;
			case ErrorCode.AccessDenied:
				status = FilesystemExceptionStatus.AccessDenied;
				break;
			case ErrorCode.InvalidHandle:
				status = FilesystemExceptionStatus.InvalidHandle;
				break;
			case ErrorCode.DiskFull:
				status = FilesystemExceptionStatus.DiskFull;
				break;
			case ErrorCode.HandleDiskFull:
				status = FilesystemExceptionStatus.DiskFull;
				break;
			case ErrorCode.InvalidName:
			case ErrorCode.InvalidDirectoryName:
				status = FilesystemExceptionStatus.InvalidPath;
				break;
			case ErrorCode.OpenFailed:
				status = FilesystemExceptionStatus.OpenFailed;
				break;
			case ErrorCode.PathNotFound:
				status = FilesystemExceptionStatus.PathNotFound;
				break;
			case ErrorCode.SharingViolation:
				status = FilesystemExceptionStatus.SharingViolation;
				break;
			case ErrorCode.FileNotFound:
				status = FilesystemExceptionStatus.FileNotFound;
				break;
			case ErrorCode.ReadFault:
				status = FilesystemExceptionStatus.ReadFault;
				break;
			case ErrorCode.FilenameExceedsRange:
				status = FilesystemExceptionStatus.InvalidPath;
				return "Path is too long.";
			}
			return GetStatusMessage(status);
		}

		public override PathSyntax GetPathSyntax()
		{
			return PathFormat;
		}
	}
}
