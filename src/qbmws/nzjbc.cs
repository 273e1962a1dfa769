namespace qbmws
{
	/// <summary>
	/// The first cipher transform made by ICipherFactory. Nothing calls a member of it.
	/// </summary>
	internal interface nzjbc
	{
	}
}
