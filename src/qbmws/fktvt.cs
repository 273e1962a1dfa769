namespace qbmws
{
	/// <summary>
	/// A key size in bits (pnhiw); pkyjr is the number of bytes that hold that many bits.
	/// </summary>
	internal struct fktvt
	{
		public static readonly fktvt yydgq = new fktvt(255);
		public static readonly fktvt urfct = new fktvt(256);
		public static readonly fktvt hjrml = new fktvt(384);
		public static readonly fktvt srynj = new fktvt(512);
		public static readonly fktvt eidrp = new fktvt(521);

		/// <summary>
		/// The largest DSA key that the first version of the DSA key blob holds.
		/// </summary>
		public static readonly fktvt nohcr = new fktvt(1024);

		private readonly int bits;

		public fktvt(int bits)
		{
			this.bits = bits;
		}

		public int pnhiw
		{
			get { return bits; }
		}

		public int pkyjr
		{
			get { return (bits + 7) / 8; }
		}

		/// <summary>
		/// The size at the end of a name such as "rsa2048"; null when the name ends in no number.
		/// </summary>
		public static fktvt? lruru(string name)
		{
			int bits = AlgorithmNames.TrailingNumber(name);
			if (bits == 0)
				return null;
			return new fktvt(bits);
		}

		public static bool operator <=(fktvt left, fktvt right)
		{
			return left.bits <= right.bits;
		}

		public static bool operator >=(fktvt left, fktvt right)
		{
			return left.bits >= right.bits;
		}

		public override string ToString()
		{
			return iazca.ccira("{0}", bits);
		}
	}
}
