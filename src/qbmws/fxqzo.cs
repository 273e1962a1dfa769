namespace qbmws
{
	/// <summary>
	/// The blob converters of the key types whose blob layout is fixed by the blob name alone.
	/// </summary>
	internal sealed class fxqzo : rxrhj
	{
		public static readonly fxqzo uxsln = new fxqzo("DH");
		public static readonly fxqzo iqcur = new fxqzo("RSA");

		/// <summary>
		/// The first DSA blob version, for keys up to 1024 bits.
		/// </summary>
		public static readonly fxqzo agfuh = new fxqzo("DSA");

		/// <summary>
		/// The second DSA blob version, for larger keys.
		/// </summary>
		public static readonly fxqzo nufsr = new fxqzo("DSA_V2");

		private readonly string layout;

		private fxqzo(string layout)
		{
			this.layout = layout;
		}
	}
}
