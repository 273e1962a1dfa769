/*
 * Generates a key pair and computes a shared secret from the peer's public key.
 */
namespace qbmws
{
	internal interface IKeyAgreement
	{
		byte[] ComputeSharedSecret(byte[] peerPublicKey);
		void GenerateKeyPair(out byte[] privateKey, out byte[] publicKey);
	}
}
