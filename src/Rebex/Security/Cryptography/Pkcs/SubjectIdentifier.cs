namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Names the certificate of a signer or recipient in a PKCS#7 message (see
	/// SubjectIdentifierType).
	/// </summary>
	internal sealed class SubjectIdentifier
	{
	}
}
