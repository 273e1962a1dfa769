namespace qbmws
{
	/// <summary>
	/// Creates growable lists backed by pooled arrays.
	/// </summary>
	internal static class qjaqp
	{
		/// <summary>
		/// An empty list with room for <paramref name="capacity"/> items before it grows.
		/// </summary>
		public static nrynn<T, PooledArrayProvider<T>> rtuap<T>(int capacity)
		{
			return new nrynn<T, PooledArrayProvider<T>>(capacity);
		}

		/// <summary>
		/// Same as <see cref="rtuap{T}"/>.
		/// </summary>
		public static nrynn<T, PooledArrayProvider<T>> sswvz<T>(int capacity)
		{
			return rtuap<T>(capacity);
		}
	}
}
