namespace qbmws
{
	/// <summary>
	/// A key size in bits (Bits); ByteLength is the number of bytes that hold that many bits.
	/// </summary>
	internal struct BCryptKeySize
	{
		public static readonly BCryptKeySize Bits255 = new BCryptKeySize(255);
		public static readonly BCryptKeySize Bits256 = new BCryptKeySize(256);
		public static readonly BCryptKeySize Bits384 = new BCryptKeySize(384);
		public static readonly BCryptKeySize Bits512 = new BCryptKeySize(512);
		public static readonly BCryptKeySize Bits521 = new BCryptKeySize(521);

		/// <summary>
		/// The largest DSA key that the first version of the DSA key blob holds.
		/// </summary>
		public static readonly BCryptKeySize MaxDsaV1 = new BCryptKeySize(1024);

		private readonly int bits;

		public BCryptKeySize(int bits)
		{
			this.bits = bits;
		}

		public int Bits
		{
			get { return bits; }
		}

		public int ByteLength
		{
			get { return (bits + 7) / 8; }
		}

		/// <summary>
		/// The size at the end of a name such as "rsa2048"; null when the name ends in no number.
		/// </summary>
		public static BCryptKeySize? FromName(string name)
		{
			int bits = AlgorithmNames.TrailingNumber(name);
			if (bits == 0)
				return null;
			return new BCryptKeySize(bits);
		}

		public static bool operator <=(BCryptKeySize left, BCryptKeySize right)
		{
			return left.bits <= right.bits;
		}

		public static bool operator >=(BCryptKeySize left, BCryptKeySize right)
		{
			return left.bits >= right.bits;
		}

		public override string ToString()
		{
			return Invariant.Format("{0}", bits);
		}
	}
}
