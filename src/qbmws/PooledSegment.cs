using System;

namespace qbmws
{
	internal static class PooledSegment
	{
		/// <summary>
		/// Wraps part of a pooled array; disposing the result returns the array to the pool.
		/// </summary>
		public static PooledValue<ArraySegment<T0>> Create<T0>(T0[] array, int offset, int count, SharedArrayPool<T0> pool)
		{
			return new PooledValue<ArraySegment<T0>>(new ArraySegment<T0>(array, offset, count), () => pool.Return(array, false));
		}
	}
}
