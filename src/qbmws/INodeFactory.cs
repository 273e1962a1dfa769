/*
 * Builds a node under a parent from a name and a state of any type T.
 */
namespace qbmws
{
	internal partial interface INodeFactory : IFileSystemService
	{
		IFileSystemNode CreateNode<T>(IFileSystemNode parent, string name, T state);
	}
}
