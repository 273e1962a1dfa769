using Rebex.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// The names of one public-key algorithm: the name callers ask for (nzjnh), the key blob family
	/// (hbfvs), the CNG algorithm (glqhl) and the algorithm id (zjibu).
	/// </summary>
	internal sealed class htzhf
	{
		private readonly string name;
		private readonly ywele family;
		private readonly uwazq algorithmName;
		private readonly AsymmetricKeyAlgorithmId algorithmId;

		public htzhf(string name, ywele family, uwazq algorithmName, AsymmetricKeyAlgorithmId algorithmId)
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

		public ywele hbfvs
		{
			get { return family; }
		}

		public uwazq glqhl
		{
			get { return algorithmName; }
		}

		public AsymmetricKeyAlgorithmId zjibu
		{
			get { return algorithmId; }
		}
	}
}
