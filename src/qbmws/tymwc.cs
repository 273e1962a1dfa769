namespace qbmws
{
	/// <summary>
	/// The third cipher transform made by ICipherFactory. Nothing calls a member of it.
	/// </summary>
	internal interface tymwc
	{
	}
}
