namespace qbmws
{
	/// <summary>
	/// A CNG algorithm as a provider opens it: the algorithm id, plus the ML parameter set (xaisc)
	/// or the name of a curve that the id itself does not fix. The ML parameter sets also carry
	/// the object identifier of their keys.
	/// </summary>
	internal sealed class uwazq
	{
		public static readonly uwazq qudiw = new uwazq("RSA");
		public static readonly uwazq nuyyn = new uwazq("DSA");
		public static readonly uwazq zqznu = new uwazq("DH");

		public static readonly uwazq dbjze = new uwazq("ECDSA_P256");
		public static readonly uwazq nfbre = new uwazq("ECDSA_P384");
		public static readonly uwazq meezd = new uwazq("ECDSA_P521");
		public static readonly uwazq vretj = Curve("ECDSA", "brainpoolP256r1");
		public static readonly uwazq cbrgw = Curve("ECDSA", "brainpoolP384r1");
		public static readonly uwazq muozm = Curve("ECDSA", "brainpoolP512r1");
		public static readonly uwazq bmglj = Curve("ECDSA", "secP256k1");
		public static readonly uwazq cerie = Curve("ECDSA", "curve25519");

		public static readonly uwazq sonqu = new uwazq("ECDH_P256");
		public static readonly uwazq czndh = new uwazq("ECDH_P384");
		public static readonly uwazq buulc = new uwazq("ECDH_P521");
		public static readonly uwazq dwpod = Curve("ECDH", "brainpoolP256r1");
		public static readonly uwazq ktsbj = Curve("ECDH", "brainpoolP384r1");
		public static readonly uwazq letws = Curve("ECDH", "brainpoolP512r1");
		public static readonly uwazq vapzt = Curve("ECDH", "secP256k1");
		public static readonly uwazq qpmwx = Curve("ECDH", "curve25519");

		public static readonly uwazq ujefd = ParameterSet("ML-DSA", "44", Oids.MlDsa44);
		public static readonly uwazq cdgwk = ParameterSet("ML-DSA", "65", Oids.MlDsa65);
		public static readonly uwazq bjrcm = ParameterSet("ML-DSA", "87", Oids.MlDsa87);

		public static readonly uwazq kqcwo = ParameterSet("ML-KEM", "512", Oids.MlKem512);
		public static readonly uwazq unaek = ParameterSet("ML-KEM", "768", Oids.MlKem768);
		public static readonly uwazq ektte = ParameterSet("ML-KEM", "1024", Oids.MlKem1024);

		private readonly string id;
		private readonly string parameterSet;
		private readonly string curveName;
		private readonly string oid;

		private uwazq(string id, string parameterSet = null, string curveName = null, string oid = null)
		{
			this.id = id;
			this.parameterSet = parameterSet;
			this.curveName = curveName;
			this.oid = oid;
		}

		private static uwazq Curve(string id, string curveName)
		{
			return new uwazq(id, curveName: curveName);
		}

		private static uwazq ParameterSet(string id, string parameterSet, string oid)
		{
			return new uwazq(id, parameterSet, oid: oid);
		}

		/// <summary>
		/// The algorithm id the provider is opened with.
		/// </summary>
		public string Id
		{
			get { return id; }
		}

		/// <summary>
		/// The ML parameter set name; null for the other algorithms.
		/// </summary>
		public string xaisc
		{
			get { return parameterSet; }
		}

		/// <summary>
		/// The curve set on the provider; null when the id fixes the curve or there is none.
		/// </summary>
		public string CurveName
		{
			get { return curveName; }
		}

		/// <summary>
		/// The object identifier of an ML parameter set's keys; null for the other algorithms.
		/// </summary>
		public string Oid
		{
			get { return oid; }
		}

		public override string ToString()
		{
			return parameterSet != null ? id + "-" + parameterSet : curveName != null ? id + " " + curveName : id;
		}
	}
}
