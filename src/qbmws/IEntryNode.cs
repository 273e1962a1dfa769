namespace qbmws
{
	/// <summary>
	/// An entry node made by INodeFactory.CreateEntry. Nothing calls a member of it.
	/// </summary>
	internal interface IEntryNode
	{
	}
}
