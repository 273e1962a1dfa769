using Microsoft.Win32.SafeHandles;
using Rebex.IO;
using Rebex.IO.FileSystem;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace qbmws
{
	/// <summary>
	/// Windows file system back end. Every public path goes through ToLongPath, so the Win32 calls
	/// always get the long-path form.
	/// </summary>
	internal class Win32FileSystem : jukte
	{
		/// <summary>
		/// Lazy listing over one find handle. The first item comes from FindFirstFile, so the first
		/// call only marks the search as started.
		/// </summary>
		private class FindEnumerator : IExtensionHolder, IMailConverter
		{
			private FindHandle search;

			public FindEnumerator(FindHandle handle)
			{
				search = handle;
			}

			public void Load(hreka info)
			{
			}

			[SecuritySafeCritical]
			public hreka GetExtension()
			{
				// A zero handle means the directory or mask matched nothing, and the listing is
				// simply empty.
				if (Win32FileSystem.IsInvalidHandle(search.Handle))
				{
					return null;
				}
				do
				{
					if (search.Started)
					{
						if (!jfxfk.FindNextFile(search.Handle, ref search.Data))
						{
							// Error 18 means no more files. It ends the listing and releases the
							// handle. Any other error is thrown.
							if (Marshal.GetLastWin32Error() != 18)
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
				while ((search.Data.pmlal & 0x1000) != 0);
				return Win32FileSystem.FromFindData(ref search.Data, null);
			}

			public void Convert(bool disposing)
			{
				search.Close();
			}
		}

		/// <summary>
		/// Holds the native search handle. It is closed by the finalizer if the enumerator is never
		/// disposed.
		/// </summary>
		private class FindHandle
		{
			public IntPtr Handle;

			public jfxfk.itvar Data;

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
					jfxfk.FindClose(Handle);
				}
				if (disposing)
				{
					// Zeroing the handle makes a second Close a no-op, so FindClose is never
					// called twice on one handle.
					Handle = IntPtr.Zero;
					GC.SuppressFinalize(this);
				}
			}

			~FindHandle()
			{
				Release(disposing: false);
			}
		}

		private static readonly DateTime FileTimeEpoch = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static readonly cteer PathFormat = new cteer('\\', '/', ':', false, true, RuntimePlatform.GetInvalidPathChars(), false);

		private readonly uint share;

		private readonly uint readOnlyShare;

		public Win32FileSystem()
			: this(FileShare.Read, FileShare.None)
		{
		}

		public Win32FileSystem(FileShare share, FileShare readOnlyShare)
		{
			// Only the read, write and delete sharing bits (mask 7) are passed on to CreateFile.
			this.share = (uint)share & 7u;
			this.readOnlyShare = (uint)readOnlyShare & 7u;
		}

		/// <summary>
		/// The Win32 find and file calls report failure as either 0 or -1, so both count as
		/// invalid.
		/// </summary>
		private static bool IsInvalidHandle(IntPtr handle)
		{
			long num = handle.ToInt64();
			if (num != 0L)
			{
				return num == -1;
			}
			return true;
		}

		/// <summary>
		/// Size is applied before times, because truncating or extending a file would otherwise
		/// overwrite the write time just set.
		/// </summary>
		[SecuritySafeCritical]
		internal static void SetItemInfo(SafeFileHandle handle, hreka info)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			if ((info.velmc & wdncu.nnnup) != 0)
			{
				// Reads the current position, so it can be restored after the end of file is
				// moved.
				if (!jfxfk.SetFilePointerEx(handle, 0L, out long lpNewFilePointer, FileMoveMethod.Current))
				{
					throw LastErrorException();
				}
				long num = info.mpdoy;
				if (lpNewFilePointer != num && !jfxfk.SetFilePointerEx(handle, num, out long lpNewFilePointer2, FileMoveMethod.Begin))
				{
					throw LastErrorException();
				}
				if (!jfxfk.SetEndOfFile(handle))
				{
					throw LastErrorException();
				}
				// If the old position is still inside the file it is restored. Otherwise the
				// pointer is left at the new end, because it was cut off.
				if (lpNewFilePointer != num)
				{
					if ((lpNewFilePointer >= num) ? !jfxfk.SetFilePointerEx(handle, 0L, out long lpNewFilePointer3, FileMoveMethod.End) : !jfxfk.SetFilePointerEx(handle, lpNewFilePointer, out long lpNewFilePointer4, FileMoveMethod.Begin))
					{
						throw LastErrorException();
					}
				}
			}
			jfxfk.cnwxs[] lpLastAccessTime = (((info.velmc & wdncu.uuyze) != 0) ? new jfxfk.cnwxs[1]
			{
				ToFileTime(info.kzmjw)
			} : null);
			jfxfk.cnwxs[] lpLastWriteTime = (((info.velmc & wdncu.bqyyt) != 0) ? new jfxfk.cnwxs[1]
			{
				ToFileTime(info.yapmo)
			} : null);
			jfxfk.cnwxs[] lpCreationTime = (((info.velmc & wdncu.zhqef) != 0) ? new jfxfk.cnwxs[1]
			{
				ToFileTime(info.dubvz)
			} : null);
			// SetFileTime is skipped when no time flag is set. Null arrays leave those times
			// unchanged.
			if (lpLastAccessTime != null || lpLastWriteTime != null || lpCreationTime != null)
			{
				if (!jfxfk.SetFileTime(handle, lpLastAccessTime, lpLastWriteTime, lpCreationTime))
				{
					throw LastErrorException();
				}
			}
		}

		[SecuritySafeCritical]
		internal static void Flush(SafeFileHandle handle)
		{
			if (!jfxfk.FlushFileBuffers(handle))
			{
				throw LastErrorException();
			}
		}

		/// <summary>
		/// Converts to FILETIME, which counts 100 ns ticks since 1601-01-01 UTC. Earlier times are
		/// clamped to 0. The 64-bit count is split into its high and low 32 bits.
		/// </summary>
		private static jfxfk.cnwxs ToFileTime(DateTime time)
		{
			DateTime dateTime = time.ToUniversalTime();
			long num = dateTime.Ticks;
			dateTime = FileTimeEpoch;
			long num2 = num - dateTime.Ticks;
			if (num2 < 0)
			{
				num2 = 0L;
			}
			return new jfxfk.cnwxs
			{
				rflao = (uint)(num2 >> 32),
				dsbie = (uint)(num2 & 0xFFFFFFFFu)
			};
		}

		private static DateTime FromFileTime(jfxfk.cnwxs fileTime)
		{
			long num = fileTime.rflao;
			num = (num << 32) + fileTime.dsbie;
			return FileTimeEpoch.AddTicks(num);
		}

		private static hreka FromAttributeData(ref jfxfk.pvopa data, string name)
		{
			DateTime value = FromFileTime(data.ljuqb);
			DateTime value2 = FromFileTime(data.xpheq);
			DateTime value3 = FromFileTime(data.jqqvu);
			long num = data.jlwny;
			num = (num << 32) + data.bnydx;
			// The device bit (0x40) wins over the directory bit (0x10). Anything else is a plain
			// file.
			ItemType value4 = ((((data.baneu & 0x40) != 0) ? ItemType.Device : (((data.baneu & 0x10) == 0) ? ItemType.File : ItemType.Directory)));
			// Only attribute bits in mask 0x627 are carried over; all other bits are dropped.
			denez value5 = (denez)(data.baneu & 0x627);
			return new hreka(value4, value5, name, num, value, value2, value3);
		}

		private static hreka FromFindData(ref jfxfk.itvar data, string name)
		{
			DateTime value = FromFileTime(data.ndocq);
			DateTime value2 = FromFileTime(data.vdiqn);
			DateTime value3 = FromFileTime(data.lziyi);
			long num = data.flaea;
			num = (num << 32) + data.ujpaj;
			ItemType value4 = ((((data.pmlal & 0x40) != 0) ? ItemType.Device : (((data.pmlal & 0x10) == 0) ? ItemType.File : ItemType.Directory)));
			if (name == null)
			{
				name = data.hvnyg;
			}
			denez value5 = (denez)(data.pmlal & 0x627);
			return new hreka(value4, value5, name, num, value, value2, value3);
		}

		private string ToLongPath(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			if (PathFormat.mlfwu(path))
			{
				throw new FileSystemException(FilesystemExceptionStatus.InvalidPath, "Path contains invalid characters.");
			}
			// The \\?\ prefix turns off normalization, so forward slashes must be changed first. A
			// path starting with \\ becomes \\?\UNC\server\share.
			path = path.Replace('/', '\\');
			if (path.StartsWith("\\\\"))
			{
				if (path.StartsWith("\\\\?\\"))
				{
					return path;
				}
				return "\\\\?\\UNC" + path.Substring(1);
			}
			return "\\\\?\\" + path;
		}

		[SecuritySafeCritical]
		public override IExtensionHolder Login(string path, string mask)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			// An empty or null mask lists everything.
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
			search.Handle = jfxfk.FindFirstFile(path, ref search.Data);
			if (search.Handle == jfxfk.izgkl)
			{
				int lastWin32Error = Marshal.GetLastWin32Error();
				switch (lastWin32Error)
				{
				default:
					throw CreateException((ErrorCode)lastWin32Error);
				// File-not-found (2) and no-more-files (18) give an empty listing instead of an
				// error.
				case 2:
				case 18:
					break;
				}
				search.Handle = IntPtr.Zero;
			}
			return new FindEnumerator(search);
		}

		[SecuritySafeCritical]
		public override hreka GetMessage(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			if (!jfxfk.GetFileAttributesEx(path, jfxfk.encks.sdtts, out var pFileInformation))
			{
				int lastWin32Error = Marshal.GetLastWin32Error();
				switch (lastWin32Error)
				{
				// Not-found, path-not-found and sharing violation (32) are all reported as "no
				// item", returning null.
				case 2:
				case 3:
				case 32:
					return null;
				default:
					throw LastErrorException();
				}
			}
			// The name is the text after the last backslash of the long path.
			int num = path.LastIndexOf('\\');
			string name = path.Substring(num + 1);
			return FromAttributeData(ref pFileInformation, name);
		}

		public override ISyncStream AuthenticateDigest(string path, byaeb mode, QualityOfProtection access)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			jukte.nxcmx(mode, access);
			path = ToLongPath(path);
			return OpenFile(path, mode, access);
		}

		[SecuritySafeCritical]
		private ISyncStream OpenFile(string path, byaeb mode, QualityOfProtection access)
		{
			uint num = 0u;
			uint num2 = share;
			if ((access & QualityOfProtection.Integrity) != 0)
			{
				// The high bit asks for read access and the next bit for write access. Read-only
				// opens also add readOnlyShare, so other writers can be allowed.
				num |= 0x80000000u;
			}
			if ((access & QualityOfProtection.Confidentiality) != 0)
			{
				num |= 0x40000000u;
			}
			else
			{
				num2 |= readOnlyShare;
			}
			// 0x40000080 is the normal attribute plus overlapped I/O, which the asynchronous
			// FileStream that jzxfd wraps around the handle needs.
			SafeFileHandle safeFileHandle = jfxfk.CreateFile(path, num, num2, IntPtr.Zero, (uint)mode, 0x40000080u, IntPtr.Zero);
			if (safeFileHandle.IsInvalid)
			{
				throw LastErrorException();
			}
			return new jzxfd(safeFileHandle, access);
		}

		[SecuritySafeCritical]
		public override void CreateFolder(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			if (!jfxfk.CreateDirectory(path, IntPtr.Zero))
			{
				throw LastErrorException();
			}
		}

		[SecuritySafeCritical]
		public override void SelectFolder(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			if (!jfxfk.RemoveDirectory(path))
			{
				throw CreateException((ErrorCode)Marshal.GetLastWin32Error());
			}
		}

		[SecuritySafeCritical]
		public override void SendCommand(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			path = ToLongPath(path);
			if (!jfxfk.DeleteFile(path))
			{
				throw LastErrorException();
			}
		}

		[SecuritySafeCritical]
		public override void StoreMessage(string path, hreka info)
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
			if ((info.velmc & (wdncu.nnnup | wdncu.uuyze | wdncu.zhqef | wdncu.bqyyt)) != 0)
			{
				if (!jfxfk.GetFileAttributesEx(path, jfxfk.encks.sdtts, out var pFileInformation))
				{
					throw LastErrorException();
				}
				// Size and times are only applied to non-directories. For a directory the call
				// does nothing.
				if ((pFileInformation.baneu & 0x10) == 0)
				{
					ISyncStream stream = OpenFile(path, byaeb.ljfjz, QualityOfProtection.Confidentiality);
					try
					{
						stream.Load(info);
					}
					finally
					{
						stream.Convert(true);
					}
				}
			}
		}

		public override void CopyMessage(string sourcePath, string targetPath)
		{
			CopyOrMove(false, sourcePath, targetPath);
		}

		public override void MoveMessage(string sourcePath, string targetPath)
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
			jfxfk.pvopa pFileInformation;
			if (!move)
			{
				if (!jfxfk.GetFileAttributesEx(sourcePath, jfxfk.encks.sdtts, out pFileInformation))
				{
					throw LastErrorException();
				}
				if ((pFileInformation.baneu & 0x10) != 0)
				{
					// Copy works on files only. Move has no such check.
					throw new NotSupportedException("COPY is not supported for directories.");
				}
			}
			// The target must not exist. Only not-found errors (2 and 3) let the operation go on.
			if (jfxfk.GetFileAttributesEx(targetPath, jfxfk.encks.sdtts, out pFileInformation))
			{
				throw CreateException(ErrorCode.Code80);
			}
			int lastWin32Error = Marshal.GetLastWin32Error();
			if (lastWin32Error != 2 && lastWin32Error != 3)
			{
				throw LastErrorException();
			}
			int num = targetPath.LastIndexOf('\\');
			string parentPath = targetPath.Substring(0, num);
			// A parent like "C:" must become a root such as "C:\", or the attribute call would not
			// refer to the volume root.
			parentPath = EnsureVolumeRoot(parentPath);
			if (jfxfk.GetFileAttributesEx(parentPath, jfxfk.encks.sdtts, out pFileInformation))
			{
				// A parent that exists but is a file is reported as path not found.
				if ((pFileInformation.baneu & 0x10) == 0)
				{
					throw CreateException(ErrorCode.Code3);
				}
			}
			else
			{
				throw LastErrorException();
			}
			if (move)
			{
				if (!jfxfk.MoveFileWithProgress(sourcePath, targetPath, IntPtr.Zero, IntPtr.Zero, 0u))
				{
					throw LastErrorException();
				}
			}
			else if (!jfxfk.CopyFileEx(sourcePath, targetPath, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0u))
			{
				throw LastErrorException();
			}
		}

		private string EnsureVolumeRoot(string path)
		{
			if (path[path.Length - 1] != PathFormat.yhzdr)
			{
				return path;
			}
			return path + PathFormat.uyfpj;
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

		private static string ResolveError(ErrorCode error, out FilesystemExceptionStatus status)
		{
			switch (error)
			{
			default:
				status = FilesystemExceptionStatus.Unspecified;
				break;
			case ErrorCode.Code80:
			case ErrorCode.Code183:
				status = FilesystemExceptionStatus.AlreadyExists;
				break;
			// Error code 0 means no Win32 error was recorded.
			case default(ErrorCode):
				status = FilesystemExceptionStatus.Unspecified;
				return "Unable to determine error.";
			case ErrorCode.Code29:
				status = FilesystemExceptionStatus.WriteFault;
				break;
			case ErrorCode.Code145:
				status = FilesystemExceptionStatus.DirectoryNotEmpty;
				break;
			case ErrorCode.Code25:
				status = FilesystemExceptionStatus.SeekFault;
				break;
			case ErrorCode.Code5:
				status = FilesystemExceptionStatus.AccessDenied;
				break;
			case ErrorCode.Code6:
				status = FilesystemExceptionStatus.InvalidHandle;
				break;
			case ErrorCode.Code112:
				status = FilesystemExceptionStatus.DiskFull;
				break;
			case ErrorCode.Code39:
				status = FilesystemExceptionStatus.DiskFull;
				break;
			case ErrorCode.Code123:
			case ErrorCode.Code267:
				status = FilesystemExceptionStatus.InvalidPath;
				break;
			case ErrorCode.Code110:
				status = FilesystemExceptionStatus.OpenFailed;
				break;
			case ErrorCode.Code3:
				status = FilesystemExceptionStatus.PathNotFound;
				break;
			case ErrorCode.Code32:
				status = FilesystemExceptionStatus.SharingViolation;
				break;
			case ErrorCode.Code2:
				status = FilesystemExceptionStatus.FileNotFound;
				break;
			case ErrorCode.Code30:
				status = FilesystemExceptionStatus.ReadFault;
				break;
			case ErrorCode.Code206:
				status = FilesystemExceptionStatus.InvalidPath;
				return "Path is too long.";
			}
			return lsilq(status);
		}

		public override cteer GetCapabilities()
		{
			return PathFormat;
		}
	}
}
