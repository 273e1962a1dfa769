namespace qbmws
{
	/// <summary>
	/// Settings a node is copied with.
	/// </summary>
	internal class NodeCopySettings
	{
	}
}
