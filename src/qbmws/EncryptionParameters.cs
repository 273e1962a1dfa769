using Rebex.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// How data is encrypted with a public key: the padding scheme and, for OAEP, the hash of the
	/// label (HashAlgorithm) and the hash of the mask generation function (MaskHashAlgorithm).
	/// </summary>
	internal sealed class EncryptionParameters
	{
		private readonly EncryptionPaddingScheme paddingScheme;
		private readonly HashingAlgorithmId hashAlgorithm;
		private readonly HashingAlgorithmId maskHashAlgorithm;

		public EncryptionParameters(EncryptionPaddingScheme paddingScheme, HashingAlgorithmId hashAlgorithm, HashingAlgorithmId maskHashAlgorithm)
		{
			this.paddingScheme = paddingScheme;
			this.hashAlgorithm = hashAlgorithm;
			this.maskHashAlgorithm = maskHashAlgorithm;
		}

		public EncryptionPaddingScheme PaddingScheme
		{
			get { return paddingScheme; }
		}

		public HashingAlgorithmId HashAlgorithm
		{
			get { return hashAlgorithm; }
		}

		public HashingAlgorithmId MaskHashAlgorithm
		{
			get { return maskHashAlgorithm; }
		}
	}
}
