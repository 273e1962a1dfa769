namespace Rebex.IO
{
	/// <summary>
	/// An item of a file system that IFileSystemItemTracker tracks. Nothing calls a member of it.
	/// </summary>
	internal class FileSystemItem
	{
	}
}
