using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// How a signature is made: the padding scheme (ypoyr), the hash of the message (fxuml) and,
	/// for PSS, the hash of the mask generation function (vhkfh).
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

		public SignaturePaddingScheme ypoyr
		{
			get { return paddingScheme; }
		}

		public SignatureHashAlgorithm fxuml
		{
			get { return hashAlgorithm; }
		}

		public SignatureHashAlgorithm vhkfh
		{
			get { return maskHashAlgorithm; }
		}
	}
}
