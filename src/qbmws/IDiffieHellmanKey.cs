namespace qbmws
{
	/// <summary>
	/// Marks a Diffie-Hellman key whose group parameters can be set and read (ImportParameters,
	/// ExportParameters, GetPublicValue).
	/// </summary>
	internal interface IDiffieHellmanKey
	{
	}
}
