/*
 * Default algorithm given as raw value 9 of the Rebex AsymmetricKeyAlgorithmId enumeration.
 */
using Rebex.Security.Cryptography;
namespace qbmws
{
	internal static class KeyAlgorithmDefaults
	{
		public const AsymmetricKeyAlgorithmId DefaultAlgorithm = (AsymmetricKeyAlgorithmId)9;
	}
}
