namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// A public key with its algorithm, as certificates and key files carry it.
	/// </summary>
	internal sealed class PublicKeyInfo
	{
	}
}
