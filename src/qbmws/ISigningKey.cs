namespace qbmws
{
	/// <summary>
	/// Marks a key that signs digests and verifies their signatures (bjihc, wsjyc).
	/// </summary>
	internal interface ISigningKey
	{
	}
}
