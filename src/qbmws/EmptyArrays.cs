namespace qbmws
{
	/// <summary>
	/// Shared empty arrays.
	/// </summary>
	internal static class EmptyArrays
	{
		/// <summary>
		/// An empty byte array.
		/// </summary>
		public static readonly byte[] Bytes = new byte[0];
	}
}
