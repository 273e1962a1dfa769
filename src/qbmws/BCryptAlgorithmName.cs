namespace qbmws
{
	/// <summary>
	/// A CNG algorithm as a provider opens it: the algorithm id, plus the ML parameter set (ParameterSetName)
	/// or the name of a curve that the id itself does not fix. The ML parameter sets also carry
	/// the object identifier of their keys.
	/// </summary>
	internal sealed class BCryptAlgorithmName
	{
		public static readonly BCryptAlgorithmName Rsa = new BCryptAlgorithmName("RSA");
		public static readonly BCryptAlgorithmName Dsa = new BCryptAlgorithmName("DSA");
		public static readonly BCryptAlgorithmName Dh = new BCryptAlgorithmName("DH");

		public static readonly BCryptAlgorithmName EcdsaP256 = new BCryptAlgorithmName("ECDSA_P256");
		public static readonly BCryptAlgorithmName EcdsaP384 = new BCryptAlgorithmName("ECDSA_P384");
		public static readonly BCryptAlgorithmName EcdsaP521 = new BCryptAlgorithmName("ECDSA_P521");
		public static readonly BCryptAlgorithmName EcdsaBrainpoolP256R1 = Curve("ECDSA", "brainpoolP256r1");
		public static readonly BCryptAlgorithmName EcdsaBrainpoolP384R1 = Curve("ECDSA", "brainpoolP384r1");
		public static readonly BCryptAlgorithmName EcdsaBrainpoolP512R1 = Curve("ECDSA", "brainpoolP512r1");
		public static readonly BCryptAlgorithmName EcdsaSecP256K1 = Curve("ECDSA", "secP256k1");
		public static readonly BCryptAlgorithmName EcdsaCurve25519 = Curve("ECDSA", "curve25519");

		public static readonly BCryptAlgorithmName EcdhP256 = new BCryptAlgorithmName("ECDH_P256");
		public static readonly BCryptAlgorithmName EcdhP384 = new BCryptAlgorithmName("ECDH_P384");
		public static readonly BCryptAlgorithmName EcdhP521 = new BCryptAlgorithmName("ECDH_P521");
		public static readonly BCryptAlgorithmName EcdhBrainpoolP256R1 = Curve("ECDH", "brainpoolP256r1");
		public static readonly BCryptAlgorithmName EcdhBrainpoolP384R1 = Curve("ECDH", "brainpoolP384r1");
		public static readonly BCryptAlgorithmName EcdhBrainpoolP512R1 = Curve("ECDH", "brainpoolP512r1");
		public static readonly BCryptAlgorithmName EcdhSecP256K1 = Curve("ECDH", "secP256k1");
		public static readonly BCryptAlgorithmName EcdhCurve25519 = Curve("ECDH", "curve25519");

		public static readonly BCryptAlgorithmName MlDsa44 = ParameterSet("ML-DSA", "44", Oids.MlDsa44);
		public static readonly BCryptAlgorithmName MlDsa65 = ParameterSet("ML-DSA", "65", Oids.MlDsa65);
		public static readonly BCryptAlgorithmName MlDsa87 = ParameterSet("ML-DSA", "87", Oids.MlDsa87);

		public static readonly BCryptAlgorithmName MlKem512 = ParameterSet("ML-KEM", "512", Oids.MlKem512);
		public static readonly BCryptAlgorithmName MlKem768 = ParameterSet("ML-KEM", "768", Oids.MlKem768);
		public static readonly BCryptAlgorithmName MlKem1024 = ParameterSet("ML-KEM", "1024", Oids.MlKem1024);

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
		public string ParameterSetName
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
