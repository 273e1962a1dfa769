/*
 * A filesystem error that carries a status kind and a numeric system error code as well as the
 * usual message and inner exception. The status-only constructors set the code to 0, and
 * ToIOException raises the same failure again as a standard I/O exception.
 */
using System;
using System.Runtime.Serialization;

namespace Rebex.IO.FileSystem
{
	[Serializable]
	internal class FileSystemException : Exception
	{
		public FileSystemException()
		{
		}

		public FileSystemException(string message)
			: base(message)
		{
		}

		public FileSystemException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Takes its message from FileSystemBase.GetStatusMessage for the given status, with error
		/// code 0 and no inner exception.
		/// </summary>
		public FileSystemException(FilesystemExceptionStatus status)
			: this(status, 0, qbmws.FileSystemBase.GetStatusMessage(status), null)
		{
		}

		public FileSystemException(FilesystemExceptionStatus status, string message)
			: this(status, 0, message, null)
		{
		}

		public FileSystemException(FilesystemExceptionStatus status, int errorCode, string message, Exception innerException)
			: base(message, innerException)
		{
			Status = status;
			ErrorCode = errorCode;
		}

		/// <summary>
		/// The kind of failure.
		/// </summary>
		public FilesystemExceptionStatus Status { get; }

		/// <summary>
		/// The system's error code, or 0 when there is none.
		/// </summary>
		public int ErrorCode { get; }

		protected FileSystemException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// The IOException keeps this exception as its inner exception, so Status and ErrorCode can
		/// still be reached through InnerException.
		/// </summary>
		internal System.IO.IOException ToIOException()
		{
			return new System.IO.IOException(Message, this);
		}
	}
}
