namespace qbmws
{
	/// <summary>
	/// The blob converter of an ML-KEM key, for the parameter set in its names.
	/// </summary>
	internal sealed class MlKemBlobConverter : IKeyBlobConverter
	{
		private readonly BCryptComplexName complexName;

		public MlKemBlobConverter(BCryptComplexName complexName)
		{
			this.complexName = complexName;
		}
	}
}
