using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// How a signature is made: the padding scheme (PaddingScheme), the hash of the message (HashAlgorithm) and,
	/// for PSS, the hash of the mask generation function (MaskHashAlgorithm).
	/// </summary>
	internal sealed class SignatureParameters
	{
		private readonly SignaturePaddingScheme paddingScheme;
		private readonly SignatureHashAlgorithm hashAlgorithm;
		private readonly SignatureHashAlgorithm maskHashAlgorithm;

		public SignatureParameters(SignaturePaddingScheme paddingScheme, SignatureHashAlgorithm hashAlgorithm, SignatureHashAlgorithm maskHashAlgorithm)
		{
			this.paddingScheme = paddingScheme;
			this.hashAlgorithm = hashAlgorithm;
			this.maskHashAlgorithm = maskHashAlgorithm;
		}

		public SignaturePaddingScheme PaddingScheme
		{
			get { return paddingScheme; }
		}

		public SignatureHashAlgorithm HashAlgorithm
		{
			get { return hashAlgorithm; }
		}

		public SignatureHashAlgorithm MaskHashAlgorithm
		{
			get { return maskHashAlgorithm; }
		}
	}
}
