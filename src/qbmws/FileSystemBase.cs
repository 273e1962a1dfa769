using System;
using Rebex.IO;
using Rebex.IO.FileSystem;

namespace qbmws
{
	/// <summary>
	/// A file system that items are listed, opened, created, deleted, copied and moved on, by path.
	/// Its failures are FileSystemExceptions carrying a FilesystemExceptionStatus.
	/// </summary>
	internal abstract class FileSystemBase : IMailSession
	{
		/// <summary>
		/// Lists the items of a directory whose names match the pattern.
		/// </summary>
		public abstract IExtensionHolder List(string path, string pattern);

		/// <summary>
		/// Opens a file.
		/// </summary>
		public abstract ISyncStream Open(string path, FileOpenMode mode, QualityOfProtection access);

		/// <summary>
		/// Deletes a file.
		/// </summary>
		public abstract void DeleteFile(string path);

		/// <summary>
		/// Deletes a directory.
		/// </summary>
		public abstract void DeleteDirectory(string path);

		/// <summary>
		/// Creates a directory.
		/// </summary>
		public abstract void CreateDirectory(string path);

		/// <summary>
		/// The item at the path, or null when there is none.
		/// </summary>
		public abstract ItemInfo GetInfo(string path);

		/// <summary>
		/// Sets the length and times that the info carries.
		/// </summary>
		public abstract void SetInfo(string path, ItemInfo info);

		/// <summary>
		/// Copies a file.
		/// </summary>
		public abstract void CopyFile(string sourcePath, string targetPath);

		/// <summary>
		/// Moves a file or directory.
		/// </summary>
		public abstract void Move(string sourcePath, string targetPath);

		/// <summary>
		/// How paths are written on this file system.
		/// </summary>
		public abstract PathSyntax GetPathSyntax();

		public static Exception CreateError(FilesystemExceptionStatus status)
		{
			return new FileSystemException(status);
		}

		/// <summary>
		/// A failure of the given kind caused by the exception.
		/// </summary>
		public static Exception CreateError(FilesystemExceptionStatus status, Exception innerException)
		{
			return new FileSystemException(status, 0, GetStatusMessage(status), innerException);
		}

		/// <summary>
		/// Checks that the mode and access are values a file can be opened with.
		/// </summary>
		public static void CheckOpenArguments(FileOpenMode mode, QualityOfProtection access)
		{
			// 1 to 5 are the modes that both System.IO.FileMode and the Win32 creation
			// dispositions know.
			if (mode < FileOpenMode.CreateNew || mode > FileOpenMode.Truncate)
			{
				throw new ArgumentOutOfRangeException("mode");
			}
			if (access == 0 || (access & ~QualityOfProtection.ReadWrite) != 0)
			{
				throw new ArgumentOutOfRangeException("access");
			}
		}

		/// <summary>
		/// The message that goes with a status.
		/// </summary>
		internal static string GetStatusMessage(FilesystemExceptionStatus status)
		{
			switch (status)
			{
			case FilesystemExceptionStatus.FileNotFound:
				return "File not found.";
			case FilesystemExceptionStatus.PathNotFound:
				return "Path not found.";
			case FilesystemExceptionStatus.AccessDenied:
				return "Access denied.";
			case FilesystemExceptionStatus.InvalidHandle:
				return "Invalid handle.";
			case FilesystemExceptionStatus.SeekFault:
				return "Seek fault.";
			case FilesystemExceptionStatus.WriteFault:
				return "Write fault.";
			case FilesystemExceptionStatus.ReadFault:
				return "Read fault.";
			case FilesystemExceptionStatus.SharingViolation:
				return "Sharing violation.";
			case FilesystemExceptionStatus.DiskFull:
				return "Disk full.";
			case FilesystemExceptionStatus.AlreadyExists:
				return "Item already exists.";
			case FilesystemExceptionStatus.OpenFailed:
				return "Open failed.";
			case FilesystemExceptionStatus.InvalidPath:
				return "Invalid path.";
			case FilesystemExceptionStatus.DirectoryNotEmpty:
				return "Directory is not empty.";
			case FilesystemExceptionStatus.OperationCanceled:
				return "Operation canceled.";
			default:
				return "Unspecified I/O error.";
			}
		}
	}
}
