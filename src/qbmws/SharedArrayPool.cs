using System.Buffers;

namespace qbmws
{
	/// <summary>
	/// A pool of arrays of <typeparamref name="T0"/>, kept by the runtime's shared array pool.
	/// </summary>
	internal sealed class SharedArrayPool<T0>
	{
		/// <summary>
		/// The pool shared by all users of <typeparamref name="T0"/> arrays.
		/// </summary>
		public static readonly SharedArrayPool<T0> Instance = new SharedArrayPool<T0>();

		/// <summary>
		/// Rents an array of at least <paramref name="minimumLength"/> items; it may be longer.
		/// </summary>
		public T0[] Rent(int minimumLength)
		{
			return ArrayPool<T0>.Shared.Rent(minimumLength);
		}

		/// <summary>
		/// Returns a rented array to the pool, clearing its items first when asked.
		/// </summary>
		public void Return(T0[] array, bool clearArray)
		{
			ArrayPool<T0>.Shared.Return(array, clearArray);
		}
	}
}
