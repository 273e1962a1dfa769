namespace qbmws
{
	/// <summary>
	/// Marks an ML-DSA key that signs digests and verifies their signatures (huknr, agmft).
	/// </summary>
	internal interface IMlDsaKey
	{
	}
}
