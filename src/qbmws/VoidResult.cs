namespace qbmws
{
	/// <summary>
	/// A value that carries nothing, for results that have none.
	/// </summary>
	internal struct VoidResult
	{
		public static readonly VoidResult Value = default(VoidResult);
	}
}
