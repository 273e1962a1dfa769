using Rebex.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// The names of one public-key algorithm: the name callers ask for (Name), the key blob family
	/// (Family), the CNG algorithm (AlgorithmName) and the algorithm id (AlgorithmId).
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

		public string Name
		{
			get { return name; }
		}

		public KeyBlobFamily Family
		{
			get { return family; }
		}

		public BCryptAlgorithmName AlgorithmName
		{
			get { return algorithmName; }
		}

		public AsymmetricKeyAlgorithmId AlgorithmId
		{
			get { return algorithmId; }
		}
	}
}
