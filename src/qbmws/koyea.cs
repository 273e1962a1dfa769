namespace qbmws
{
	/// <summary>
	/// The blob converter of an ML-DSA key, for the parameter set in its names.
	/// </summary>
	internal sealed class koyea : rxrhj
	{
		private readonly htzhf complexName;

		public koyea(htzhf complexName)
		{
			this.complexName = complexName;
		}
	}
}
