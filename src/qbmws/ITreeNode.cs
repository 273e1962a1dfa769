namespace qbmws
{
	/// <summary>
	/// A node of a storage tree (INodeResolver, IStorageNode). Nothing calls a member of it.
	/// </summary>
	internal interface ITreeNode
	{
	}
}
