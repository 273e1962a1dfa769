namespace qbmws
{
	/// <summary>
	/// Makes jercy values.
	/// </summary>
	internal static class dmwaf
	{
		public static jercy<T0> ofcmj<T0>()
		{
			return jercy<T0>.kdphv;
		}

		public static jercy<T0> vmkcc<T0>(T0 value)
		{
			return value;
		}
	}
}
