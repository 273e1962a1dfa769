namespace qbmws
{
	/// <summary>
	/// The converter between one key type's key structures and its CNG key blobs, as kept by
	/// BCryptKeyInfo.BlobConverter. No code converts through it, so it declares no conversion.
	/// </summary>
	internal interface IKeyBlobConverter
	{
	}
}
