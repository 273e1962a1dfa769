namespace qbmws
{
	/// <summary>
	/// The context that IContextProvider hands out. Nothing calls a member of it.
	/// </summary>
	internal interface IProviderContext
	{
	}
}
