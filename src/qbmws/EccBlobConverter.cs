namespace qbmws
{
	/// <summary>
	/// The blob converter of an elliptic-curve key: the curve's names and its key size.
	/// </summary>
	internal sealed class EccBlobConverter : IKeyBlobConverter
	{
		private readonly BCryptComplexName complexName;
		private readonly BCryptKeySize keySize;

		public EccBlobConverter(BCryptComplexName complexName, BCryptKeySize keySize)
		{
			this.complexName = complexName;
			this.keySize = keySize;
		}
	}
}
