namespace qbmws
{
	/// <summary>
	/// Marks a key made from an imported private key.
	/// </summary>
	internal interface IImportedPrivateKey
	{
	}
}
