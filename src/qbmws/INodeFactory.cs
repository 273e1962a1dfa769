namespace qbmws
{
	internal partial interface INodeFactory : jnukr
	{
		IFileSystemNode CreateNode<T>(IFileSystemNode parent, string name, T state);
	}
}
