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
		/// Rent and RentArray rent from the shared zknzs&lt;T0&gt;.mwxvg pool; Return and ReturnArray return
		/// arrays to it.
		/// </summary>
		public zhrmm<T0> Rent(int length)
		{
			T0[] array = zknzs<T0>.mwxvg.pbzyf(length);
			return new zhrmm<T0>(array, array);
		}
		public void Return(zhrmm<T0> segment)
		{
			zknzs<T0>.mwxvg.lqhxo(segment.nfewv, true);
		}
		public T0[] RentArray(int length)
		{
			return zknzs<T0>.mwxvg.pbzyf(length);
		}
		public void ReturnArray(T0[] array)
		{
			zknzs<T0>.mwxvg.lqhxo(array, true);
		}
	}
}
