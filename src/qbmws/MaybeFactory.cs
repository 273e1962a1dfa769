namespace qbmws
{
	/// <summary>
	/// Makes Maybe values.
	/// </summary>
	internal static class MaybeFactory
	{
		public static Maybe<T> None<T>()
		{
			return Maybe<T>.None;
		}

		public static Maybe<T> Some<T>(T value)
		{
			return value;
		}
	}
}
