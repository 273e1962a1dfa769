namespace qbmws
{
	/// <summary>
	/// The blob converter of an ML-DSA key, for the parameter set in its names.
	/// </summary>
	internal sealed class MlDsaBlobConverter : IKeyBlobConverter
	{
		private readonly BCryptComplexName complexName;

		public MlDsaBlobConverter(BCryptComplexName complexName)
		{
			this.complexName = complexName;
		}
	}
}
