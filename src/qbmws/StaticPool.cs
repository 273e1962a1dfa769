using System.Collections.Concurrent;
using Rebex;

namespace qbmws
{
	/// <summary>
	/// Provides static access to a resource pool of a particular type.
	/// </summary>
	/// <typeparam name="T0">The type of item in the buffer pool.</typeparam>
	internal static class StaticPool<T0>
	{
		/// <summary>
		/// Gets the pool singleton serving instances of <typeparamref name="T0"/>.
		/// </summary>
		public static SharedArrayPool<T0> Pool
		{
			get { return pool; }
		}

		/// <summary>
		/// This is the same instance as SharedArrayPool&lt;T0&gt;.Instance, so both access paths share one pool
		/// per T0.
		/// </summary>
		private static readonly SharedArrayPool<T0> pool = SharedArrayPool<T0>.Instance;
	}
}
