namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The times of a file system node.
	/// </summary>
	internal class NodeTimeInfo
	{
	}
}
