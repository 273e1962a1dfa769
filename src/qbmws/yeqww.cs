namespace qbmws
{
	/// <summary>
	/// The blob converter of an elliptic-curve key: the curve's names and its key size.
	/// </summary>
	internal sealed class yeqww : rxrhj
	{
		private readonly htzhf complexName;
		private readonly fktvt keySize;

		public yeqww(htzhf complexName, fktvt keySize)
		{
			this.complexName = complexName;
			this.keySize = keySize;
		}
	}
}
