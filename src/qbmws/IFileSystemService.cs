namespace qbmws
{
	/// <summary>
	/// A file system service.
	/// </summary>
	internal interface IFileSystemService
	{
	}
}
