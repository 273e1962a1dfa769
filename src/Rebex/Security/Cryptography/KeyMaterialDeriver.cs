namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Holds a secret agreed with a peer, from which key material is derived.
	/// </summary>
	internal class KeyMaterialDeriver
	{
		private readonly byte[] secret;

		public KeyMaterialDeriver(byte[] secret)
		{
			this.secret = secret;
		}
	}
}
