namespace qbmws
{
	/// <summary>
	/// A CNG algorithm as a provider opens it: the algorithm id, plus the ML parameter set (xaisc)
	/// or the name of a curve that the id itself does not fix. The ML parameter sets also carry
	/// the object identifier of their keys.
	/// </summary>
	internal sealed class BCryptAlgorithmName
	{
		public static readonly BCryptAlgorithmName qudiw = new BCryptAlgorithmName("RSA");
		public static readonly BCryptAlgorithmName nuyyn = new BCryptAlgorithmName("DSA");
		public static readonly BCryptAlgorithmName zqznu = new BCryptAlgorithmName("DH");

		public static readonly BCryptAlgorithmName dbjze = new BCryptAlgorithmName("ECDSA_P256");
		public static readonly BCryptAlgorithmName nfbre = new BCryptAlgorithmName("ECDSA_P384");
		public static readonly BCryptAlgorithmName meezd = new BCryptAlgorithmName("ECDSA_P521");
		public static readonly BCryptAlgorithmName vretj = Curve("ECDSA", "brainpoolP256r1");
		public static readonly BCryptAlgorithmName cbrgw = Curve("ECDSA", "brainpoolP384r1");
		public static readonly BCryptAlgorithmName muozm = Curve("ECDSA", "brainpoolP512r1");
		public static readonly BCryptAlgorithmName bmglj = Curve("ECDSA", "secP256k1");
		public static readonly BCryptAlgorithmName cerie = Curve("ECDSA", "curve25519");

		public static readonly BCryptAlgorithmName sonqu = new BCryptAlgorithmName("ECDH_P256");
		public static readonly BCryptAlgorithmName czndh = new BCryptAlgorithmName("ECDH_P384");
		public static readonly BCryptAlgorithmName buulc = new BCryptAlgorithmName("ECDH_P521");
		public static readonly BCryptAlgorithmName dwpod = Curve("ECDH", "brainpoolP256r1");
		public static readonly BCryptAlgorithmName ktsbj = Curve("ECDH", "brainpoolP384r1");
		public static readonly BCryptAlgorithmName letws = Curve("ECDH", "brainpoolP512r1");
		public static readonly BCryptAlgorithmName vapzt = Curve("ECDH", "secP256k1");
		public static readonly BCryptAlgorithmName qpmwx = Curve("ECDH", "curve25519");

		public static readonly BCryptAlgorithmName ujefd = ParameterSet("ML-DSA", "44", Oids.MlDsa44);
		public static readonly BCryptAlgorithmName cdgwk = ParameterSet("ML-DSA", "65", Oids.MlDsa65);
		public static readonly BCryptAlgorithmName bjrcm = ParameterSet("ML-DSA", "87", Oids.MlDsa87);

		public static readonly BCryptAlgorithmName kqcwo = ParameterSet("ML-KEM", "512", Oids.MlKem512);
		public static readonly BCryptAlgorithmName unaek = ParameterSet("ML-KEM", "768", Oids.MlKem768);
		public static readonly BCryptAlgorithmName ektte = ParameterSet("ML-KEM", "1024", Oids.MlKem1024);

		private readonly string id;
		private readonly string parameterSet;
		private readonly string curveName;
		private readonly string oid;

		private BCryptAlgorithmName(string id, string parameterSet = null, string curveName = null, string oid = null)
		{
			this.id = id;
			this.parameterSet = parameterSet;
			this.curveName = curveName;
			this.oid = oid;
		}

		private static BCryptAlgorithmName Curve(string id, string curveName)
		{
			return new BCryptAlgorithmName(id, curveName: curveName);
		}

		private static BCryptAlgorithmName ParameterSet(string id, string parameterSet, string oid)
		{
			return new BCryptAlgorithmName(id, parameterSet, oid: oid);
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
