namespace qbmws
{
	/// <summary>
	/// Marks an ML-DSA key that signs digests and verifies their signatures (SignHash, VerifyHash).
	/// </summary>
	internal interface IMlDsaKey
	{
	}
}
