namespace qbmws
{
	/// <summary>
	/// The blob converter of an ML-KEM key, for the parameter set in its names.
	/// </summary>
	internal sealed class edzbw : rxrhj
	{
		private readonly htzhf complexName;

		public edzbw(htzhf complexName)
		{
			this.complexName = complexName;
		}
	}
}
