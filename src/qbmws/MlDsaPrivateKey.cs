namespace qbmws
{
	/// <summary>
	/// An ML-DSA private key as a key structure holds it: the algorithm's object identifier, the
	/// seed (which may be absent) and the expanded key.
	/// </summary>
	internal sealed class MlDsaPrivateKey
	{
		private readonly string oid;
		private readonly byte[] seed;
		private readonly byte[] expandedKey;

		public MlDsaPrivateKey(string oid, byte[] seed, byte[] expandedKey)
		{
			this.oid = oid;
			this.seed = seed;
			this.expandedKey = expandedKey;
		}

		public byte[] Seed
		{
			get { return seed; }
		}

		public byte[] ExpandedKey
		{
			get { return expandedKey; }
		}
	}
}
