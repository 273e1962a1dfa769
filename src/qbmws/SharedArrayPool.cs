using System.Buffers;

namespace qbmws
{
	/// <summary>
	/// A pool of arrays of <typeparamref name="T"/>, kept by the runtime's shared array pool.
	/// </summary>
	internal sealed class SharedArrayPool<T>
	{
		/// <summary>
		/// The pool shared by all users of <typeparamref name="T"/> arrays.
		/// </summary>
		public static readonly SharedArrayPool<T> Instance = new SharedArrayPool<T>();

		/// <summary>
		/// Rents an array of at least <paramref name="minimumLength"/> items; it may be longer.
		/// </summary>
		public T[] Rent(int minimumLength)
		{
			return ArrayPool<T>.Shared.Rent(minimumLength);
		}

		/// <summary>
		/// Returns a rented array to the pool, clearing its items first when asked.
		/// </summary>
		public void Return(T[] array, bool clearArray)
		{
			ArrayPool<T>.Shared.Return(array, clearArray);
		}
	}
}
