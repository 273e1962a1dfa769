using Rebex.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// The names of one public-key algorithm: the name callers ask for (nzjnh), the key blob family
	/// (hbfvs), the CNG algorithm (glqhl) and the algorithm id (zjibu).
	/// </summary>
	internal sealed class BCryptComplexName
	{
		private readonly string name;
		private readonly KeyBlobFamily family;
		private readonly BCryptAlgorithmName algorithmName;
		private readonly AsymmetricKeyAlgorithmId algorithmId;

		public BCryptComplexName(string name, KeyBlobFamily family, BCryptAlgorithmName algorithmName, AsymmetricKeyAlgorithmId algorithmId)
		{
			this.name = name;
			this.family = family;
			this.algorithmName = algorithmName;
			this.algorithmId = algorithmId;
		}

		public string nzjnh
		{
			get { return name; }
		}

		public KeyBlobFamily hbfvs
		{
			get { return family; }
		}

		public BCryptAlgorithmName glqhl
		{
			get { return algorithmName; }
		}

		public AsymmetricKeyAlgorithmId zjibu
		{
			get { return algorithmId; }
		}
	}
}
