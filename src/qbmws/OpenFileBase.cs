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
		protected void ibcii()
		{
			if ((access & QualityOfProtection.Integrity) == 0)
			{
				throw FileSystemBase.mgszq(FilesystemExceptionStatus.AccessDenied);
			}
		}

		/// <summary>
		/// Fails unless the file was opened for writing.
		/// </summary>
		protected void cquwn()
		{
			if ((access & QualityOfProtection.Confidentiality) == 0)
			{
				throw FileSystemBase.mgszq(FilesystemExceptionStatus.AccessDenied);
			}
		}
	}
}
