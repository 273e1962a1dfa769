namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// The path of a node in a file system provider.
	/// </summary>
	internal class NodePath
	{
	}
}
