namespace qbmws
{
	/// <summary>
	/// What IStorageNode.GetInfo reports about a storage node. Nothing calls a member of it.
	/// </summary>
	internal interface IStorageNodeInfo
	{
	}
}
