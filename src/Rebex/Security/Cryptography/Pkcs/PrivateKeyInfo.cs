using qbmws;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// A private key with its algorithm and, when given, its public key.
	/// </summary>
	internal sealed class PrivateKeyInfo
	{
		private readonly MlDsaPrivateKey privateKey;
		private readonly byte[] publicKey;
		private readonly AlgorithmIdentifier algorithm;

		public PrivateKeyInfo(MlDsaPrivateKey privateKey, byte[] publicKey, AlgorithmIdentifier algorithm)
		{
			this.privateKey = privateKey;
			this.publicKey = publicKey;
			this.algorithm = algorithm;
		}

		/// <summary>
		/// The seed the private key was generated from; null when the key came without it.
		/// </summary>
		public byte[] GetSeed()
		{
			return privateKey.Seed;
		}

		/// <summary>
		/// The expanded private key.
		/// </summary>
		public byte[] GetExpandedKey()
		{
			return privateKey.ExpandedKey;
		}
	}
}
