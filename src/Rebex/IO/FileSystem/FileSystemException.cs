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

		protected FileSystemException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Wraps this exception as the inner exception, keeping the message.
		/// </summary>
		internal System.IO.IOException ToIOException()
		{
			return new System.IO.IOException(Message, this);
		}
	}
}
