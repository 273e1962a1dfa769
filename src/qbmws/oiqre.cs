using System;

namespace qbmws
{
	internal static class oiqre
	{
		/// <summary>
		/// Wraps part of a pooled array; disposing the result returns the array to the pool.
		/// </summary>
		public static gyglg<ArraySegment<T0>> uqekw<T0>(T0[] array, int offset, int count, zknzs<T0> pool)
		{
			return new gyglg<ArraySegment<T0>>(new ArraySegment<T0>(array, offset, count), () => pool.lqhxo(array, false));
		}
	}
}
