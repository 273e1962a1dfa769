namespace qbmws
{
	/// <summary>
	/// The context an object works in.
	/// </summary>
	internal interface IContext
	{
	}
}
