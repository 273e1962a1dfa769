namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The attributes of a file system node.
	/// </summary>
	internal class NodeAttributes
	{
	}
}
