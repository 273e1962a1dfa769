namespace qbmws
{
	/// <summary>
	/// Settings a node is made with.
	/// </summary>
	internal class NodeSettings
	{
	}
}
