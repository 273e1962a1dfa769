namespace qbmws
{
	/// <summary>
	/// A block rented from a pool: the array that goes back to the pool and the items it offers.
	/// </summary>
	internal struct RentedBlock<T>
	{
		/// <summary>
		/// The rented array, handed back to the pool when the block is released.
		/// </summary>
		public readonly T[] RentedArray;

		/// <summary>
		/// The items of the block.
		/// </summary>
		public readonly ArraySlice<T> Items;

		public RentedBlock(T[] owner, T[] items)
		{
			RentedArray = owner;
			Items = new ArraySlice<T>(items);
		}
	}
}
