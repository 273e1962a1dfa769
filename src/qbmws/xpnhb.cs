namespace qbmws
{
	/// <summary>
	/// Hands out blocks of <typeparamref name="T0"/> items and takes them back.
	/// </summary>
	internal interface xpnhb<T0>
	{
		/// <summary>
		/// A block of at least <paramref name="length"/> items.
		/// </summary>
		zhrmm<T0> kghfw(int length);

		/// <summary>
		/// Takes back a block given out by <see cref="kghfw"/>.
		/// </summary>
		void tgdgt(zhrmm<T0> segment);
	}
}
