using System;
using System.Threading;

namespace qbmws
{
	internal static class DelegateHelper
	{
		/// <summary>
		/// A factory that runs the given one on its first call only and returns that first result
		/// on every call, so what the factory allocates is allocated once.
		/// </summary>
		public static Func<T> Memoize<T>(Func<T> factory)
		{
			Lazy<T> result = new Lazy<T>(factory, LazyThreadSafetyMode.ExecutionAndPublication);
			return () => result.Value;
		}

		/// <summary>
		/// Runs a clean-up step; an exception from it is ignored.
		/// </summary>
		public static void RunIgnoringExceptions(Action action)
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
