using Rebex.IO;

namespace qbmws
{
	/// <summary>
	/// Base of open files: remembers the access the file was opened with and checks it before a
	/// read or a write.
	/// </summary>
	internal abstract class fvylz
	{
		private readonly QualityOfProtection access;

		protected fvylz(QualityOfProtection access)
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
				throw jukte.mgszq(FilesystemExceptionStatus.AccessDenied);
			}
		}

		/// <summary>
		/// Fails unless the file was opened for writing.
		/// </summary>
		protected void cquwn()
		{
			if ((access & QualityOfProtection.Confidentiality) == 0)
			{
				throw jukte.mgszq(FilesystemExceptionStatus.AccessDenied);
			}
		}
	}
}
