namespace qbmws
{
	/// <summary>
	/// Options that ICipherFactory takes when making a cipher transform. Nothing calls a member of it.
	/// </summary>
	internal class CipherOptions
	{
	}
}
