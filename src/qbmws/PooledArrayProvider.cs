using System.Runtime.CompilerServices;
using System.Runtime;
namespace qbmws
{
	/// <summary>
	/// Cache of segment arrays.
	/// </summary>
	internal struct PooledArrayProvider<T0> : IBufferPool<T0>
	{
		/// <summary>
		/// Rent and RentArray rent from the shared SharedArrayPool&lt;T0&gt;.Instance pool; Return and ReturnArray return
		/// arrays to it.
		/// </summary>
		public RentedBlock<T0> Rent(int length)
		{
			T0[] array = SharedArrayPool<T0>.Instance.Rent(length);
			return new RentedBlock<T0>(array, array);
		}
		public void Return(RentedBlock<T0> segment)
		{
			SharedArrayPool<T0>.Instance.Return(segment.RentedArray, true);
		}
		public T0[] RentArray(int length)
		{
			return SharedArrayPool<T0>.Instance.Rent(length);
		}
		public void ReturnArray(T0[] array)
		{
			SharedArrayPool<T0>.Instance.Return(array, true);
		}
	}
}
