namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// An algorithm named by its object identifier.
	/// </summary>
	internal sealed class AlgorithmIdentifier
	{
		private readonly string oid;

		private AlgorithmIdentifier(string oid)
		{
			this.oid = oid;
		}

		/// <summary>
		/// The identifier of an algorithm that takes no parameters.
		/// </summary>
		public static AlgorithmIdentifier FromOid(string oid)
		{
			return new AlgorithmIdentifier(oid);
		}
	}
}
