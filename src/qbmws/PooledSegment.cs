using System;

namespace qbmws
{
	internal static class PooledSegment
	{
		/// <summary>
		/// Wraps part of a pooled array; disposing the result returns the array to the pool.
		/// </summary>
		public static PooledValue<ArraySegment<T>> Create<T>(T[] array, int offset, int count, SharedArrayPool<T> pool)
		{
			return new PooledValue<ArraySegment<T>>(new ArraySegment<T>(array, offset, count), () => pool.Return(array, false));
		}
	}
}
