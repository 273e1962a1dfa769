namespace qbmws
{
	/// <summary>
	/// Makes Maybe values.
	/// </summary>
	internal static class MaybeFactory
	{
		public static Maybe<T0> None<T0>()
		{
			return Maybe<T0>.None;
		}

		public static Maybe<T0> Some<T0>(T0 value)
		{
			return value;
		}
	}
}
