using System.Collections.Concurrent;
using Rebex;

namespace qbmws
{
	/// <summary>
	/// Provides static access to a resource pool of a particular type.
	/// </summary>
	/// <typeparam name="T">The type of item in the buffer pool.</typeparam>
	internal static class StaticPool<T>
	{
		/// <summary>
		/// Gets the pool singleton serving instances of <typeparamref name="T"/>.
		/// </summary>
		public static SharedArrayPool<T> Pool
		{
			get { return pool; }
		}

		/// <summary>
		/// This is the same instance as SharedArrayPool&lt;T&gt;.Instance, so both access paths share one pool
		/// per T.
		/// </summary>
		private static readonly SharedArrayPool<T> pool = SharedArrayPool<T>.Instance;
	}
}
