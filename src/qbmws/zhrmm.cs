namespace qbmws
{
	/// <summary>
	/// A block rented from a pool: the array that goes back to the pool and the items it offers.
	/// </summary>
	internal struct zhrmm<T0>
	{
		/// <summary>
		/// The rented array, handed back to the pool when the block is released.
		/// </summary>
		public readonly T0[] nfewv;

		/// <summary>
		/// The items of the block.
		/// </summary>
		public readonly ArraySlice<T0> Items;

		public zhrmm(T0[] owner, T0[] items)
		{
			nfewv = owner;
			Items = new ArraySlice<T0>(items);
		}
	}
}
