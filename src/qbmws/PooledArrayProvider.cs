using System.Runtime.CompilerServices;
using System.Runtime;
namespace qbmws
{
	/// <summary>
	/// Cache of segment arrays.
	/// </summary>
	internal struct PooledArrayProvider<T> : IBufferPool<T>
	{
		/// <summary>
		/// Rent and RentArray rent from the shared SharedArrayPool&lt;T&gt;.Instance pool; Return and ReturnArray return
		/// arrays to it.
		/// </summary>
		public RentedBlock<T> Rent(int length)
		{
			T[] array = SharedArrayPool<T>.Instance.Rent(length);
			return new RentedBlock<T>(array, array);
		}
		public void Return(RentedBlock<T> segment)
		{
			SharedArrayPool<T>.Instance.Return(segment.RentedArray, true);
		}
		public T[] RentArray(int length)
		{
			return SharedArrayPool<T>.Instance.Rent(length);
		}
		public void ReturnArray(T[] array)
		{
			SharedArrayPool<T>.Instance.Return(array, true);
		}
	}
}
