using System.Runtime.CompilerServices;
using System.Runtime;
namespace qbmws
{
	/// <summary>
	/// Cache of segment arrays.
	/// </summary>
	internal struct PooledArrayProvider<T0> : xpnhb<T0>
	{
		/// <summary>
		/// kghfw and clhnf rent from the shared zknzs&lt;T0&gt;.mwxvg pool; tgdgt and repsn return
		/// arrays to it.
		/// </summary>
		public zhrmm<T0> kghfw(int length)
		{
			T0[] array = zknzs<T0>.mwxvg.pbzyf(length);
			return new zhrmm<T0>(array, array);
		}
		public void tgdgt(zhrmm<T0> segment)
		{
			zknzs<T0>.mwxvg.lqhxo(segment.nfewv, true);
		}
		public T0[] clhnf(int length)
		{
			return zknzs<T0>.mwxvg.pbzyf(length);
		}
		public void repsn(T0[] array)
		{
			zknzs<T0>.mwxvg.lqhxo(array, true);
		}
	}
}
