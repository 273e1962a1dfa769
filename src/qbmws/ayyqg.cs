using System.Collections.Concurrent;
using Rebex;

namespace qbmws
{
	/// <summary>
	/// Provides static access to a resource pool of a particular type.
	/// </summary>
	/// <typeparam name="T0">The type of item in the buffer pool.</typeparam>
	internal static class ayyqg<T0>
	{
		/// <summary>
		/// Gets the pool singleton serving instances of <typeparamref name="T0"/>.
		/// </summary>
		public static zknzs<T0> rpkwp
		{
			get { return pool; }
		}

		/// <summary>
		/// This is the same instance as zknzs&lt;T0&gt;.mwxvg, so both access paths share one pool
		/// per T0.
		/// </summary>
		private static readonly zknzs<T0> pool = zknzs<T0>.mwxvg;
	}
}
