namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The content of a file system node.
	/// </summary>
	internal class NodeContent
	{
	}
}
