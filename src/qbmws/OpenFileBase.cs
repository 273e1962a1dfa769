using Rebex.IO;

namespace qbmws
{
	/// <summary>
	/// Base of open files: remembers the access the file was opened with and checks it before a
	/// read or a write.
	/// </summary>
	internal abstract class OpenFileBase
	{
		private readonly QualityOfProtection access;

		protected OpenFileBase(QualityOfProtection access)
		{
			this.access = access;
		}

		/// <summary>
		/// Fails unless the file was opened for reading.
		/// </summary>
		protected void CheckCanRead()
		{
			if ((access & QualityOfProtection.Read) == 0)
			{
				throw FileSystemBase.CreateError(FilesystemExceptionStatus.AccessDenied);
			}
		}

		/// <summary>
		/// Fails unless the file was opened for writing.
		/// </summary>
		protected void CheckCanWrite()
		{
			if ((access & QualityOfProtection.Write) == 0)
			{
				throw FileSystemBase.CreateError(FilesystemExceptionStatus.AccessDenied);
			}
		}
	}
}
