namespace qbmws
{
	/// <summary>
	/// Creates growable lists backed by pooled arrays.
	/// </summary>
	internal static class PooledLists
	{
		/// <summary>
		/// An empty list with room for <paramref name="capacity"/> items before it grows.
		/// </summary>
		public static PooledList<T, PooledArrayProvider<T>> Create<T>(int capacity)
		{
			return new PooledList<T, PooledArrayProvider<T>>(capacity);
		}

		/// <summary>
		/// Same as <see cref="Create{T}"/>.
		/// </summary>
		public static PooledList<T, PooledArrayProvider<T>> WithCapacity<T>(int capacity)
		{
			return Create<T>(capacity);
		}
	}
}
