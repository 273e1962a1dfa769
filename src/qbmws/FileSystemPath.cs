namespace qbmws
{
	/// <summary>
	/// The path of a node in a file system.
	/// </summary>
	internal class FileSystemPath
	{
	}
}
