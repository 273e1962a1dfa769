namespace qbmws
{
	/// <summary>
	/// Marks a key that signs digests and verifies their signatures (SignHash, VerifyHash).
	/// </summary>
	internal interface ISigningKey
	{
	}
}
