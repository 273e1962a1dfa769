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
		public abstract IExtensionHolder Login(string path, string pattern);

		/// <summary>
		/// Opens a file.
		/// </summary>
		public abstract ISyncStream AuthenticateDigest(string path, FileOpenMode mode, QualityOfProtection access);

		/// <summary>
		/// Deletes a file.
		/// </summary>
		public abstract void SendCommand(string path);

		/// <summary>
		/// Deletes a directory.
		/// </summary>
		public abstract void SelectFolder(string path);

		/// <summary>
		/// Creates a directory.
		/// </summary>
		public abstract void CreateFolder(string path);

		/// <summary>
		/// The item at the path, or null when there is none.
		/// </summary>
		public abstract ItemInfo GetMessage(string path);

		/// <summary>
		/// Sets the length and times that the info carries.
		/// </summary>
		public abstract void StoreMessage(string path, ItemInfo info);

		/// <summary>
		/// Copies a file.
		/// </summary>
		public abstract void CopyMessage(string sourcePath, string targetPath);

		/// <summary>
		/// Moves a file or directory.
		/// </summary>
		public abstract void MoveMessage(string sourcePath, string targetPath);

		/// <summary>
		/// How paths are written on this file system.
		/// </summary>
		public abstract PathSyntax GetCapabilities();

		public static Exception mgszq(FilesystemExceptionStatus status)
		{
			return new FileSystemException(status);
		}

		/// <summary>
		/// A failure of the given kind caused by the exception.
		/// </summary>
		public static Exception hqjaq(FilesystemExceptionStatus status, Exception innerException)
		{
			return new FileSystemException(status, 0, lsilq(status), innerException);
		}

		/// <summary>
		/// Checks that the mode and access are values a file can be opened with.
		/// </summary>
		public static void nxcmx(FileOpenMode mode, QualityOfProtection access)
		{
			// 1 to 5 are the modes that both System.IO.FileMode and the Win32 creation
			// dispositions know.
			if (mode < FileOpenMode.zutyc || mode > FileOpenMode.qarsn)
			{
				throw new ArgumentOutOfRangeException("mode");
			}
			if (access == 0 || (access & ~QualityOfProtection.IntegrityAndConfidentiality) != 0)
			{
				throw new ArgumentOutOfRangeException("access");
			}
		}

		/// <summary>
		/// The message that goes with a status.
		/// </summary>
		internal static string lsilq(FilesystemExceptionStatus status)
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
