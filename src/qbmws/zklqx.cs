using System;

namespace qbmws
{
	/// <summary>
	/// Delegate helpers.
	/// </summary>
	internal static class zklqx
	{
		/// <summary>
		/// A function that calls the given one on first use only and hands back that first result
		/// ever after.
		/// </summary>
		public static Func<T0> mrwgk<T0>(Func<T0> factory)
		{
			Lazy<T0> lazy = new Lazy<T0>(factory);
			return () => lazy.Value;
		}

		/// <summary>
		/// Runs a clean-up step; an exception from it is ignored.
		/// </summary>
		public static void rqzca(Action action)
		{
			try
			{
				action();
			}
			catch
			{
			}
		}
	}
}
