namespace qbmws
{
	/// <summary>
	/// Marks a key that agrees a secret with a peer and hands it on as key material (AgreeKeyMaterial).
	/// </summary>
	internal interface IKeyMaterialAgreement
	{
	}
}
