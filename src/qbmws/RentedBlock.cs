namespace qbmws
{
	/// <summary>
	/// A block rented from a pool: the array that goes back to the pool and the items it offers.
	/// </summary>
	internal struct RentedBlock<T0>
	{
		/// <summary>
		/// The rented array, handed back to the pool when the block is released.
		/// </summary>
		public readonly T0[] RentedArray;

		/// <summary>
		/// The items of the block.
		/// </summary>
		public readonly pqotd<T0> Items;

		public RentedBlock(T0[] owner, T0[] items)
		{
			RentedArray = owner;
			Items = new pqotd<T0>(items);
		}
	}
}
