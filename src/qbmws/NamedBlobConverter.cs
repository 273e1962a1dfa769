namespace qbmws
{
	/// <summary>
	/// The blob converters of the key types whose blob layout is fixed by the blob name alone.
	/// </summary>
	internal sealed class NamedBlobConverter : IKeyBlobConverter
	{
		public static readonly NamedBlobConverter Dh = new NamedBlobConverter("DH");
		public static readonly NamedBlobConverter Rsa = new NamedBlobConverter("RSA");

		/// <summary>
		/// The first DSA blob version, for keys up to 1024 bits.
		/// </summary>
		public static readonly NamedBlobConverter DsaV1 = new NamedBlobConverter("DSA");

		/// <summary>
		/// The second DSA blob version, for larger keys.
		/// </summary>
		public static readonly NamedBlobConverter DsaV2 = new NamedBlobConverter("DSA_V2");

		private readonly string layout;

		private NamedBlobConverter(string layout)
		{
			this.layout = layout;
		}
	}
}
