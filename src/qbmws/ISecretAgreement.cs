namespace qbmws
{
	/// <summary>
	/// Marks a key that agrees a secret with a peer and returns it as bytes (AgreeSecret).
	/// </summary>
	internal interface ISecretAgreement
	{
	}
}
