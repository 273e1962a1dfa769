namespace qbmws
{
	/// <summary>
	/// The second cipher transform made by ICipherFactory. Nothing calls a member of it.
	/// </summary>
	internal interface qkxoi
	{
	}
}
