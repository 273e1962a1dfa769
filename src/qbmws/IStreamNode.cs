namespace qbmws
{
	/// <summary>
	/// A stream node made by INodeFactory.CreateStream and listed by IStorageNode.GetStreams. Nothing calls a member of it.
	/// </summary>
	internal interface IStreamNode
	{
	}
}
