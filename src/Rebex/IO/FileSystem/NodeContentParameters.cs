namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// How the content of a node is read.
	/// </summary>
	internal class NodeContentParameters
	{
	}
}
