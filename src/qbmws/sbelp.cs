using System;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// Task helpers: a completed task, the infinite timeout, delays and waits for the first of two tasks.
	/// </summary>
	internal static class sbelp
	{
		public static readonly Task dyrna;

		public static readonly TimeSpan cqlnw = Timeout.InfiniteTimeSpan;

		static sbelp()
		{
			dyrna = Task.CompletedTask;
		}

		/// <summary>
		/// Does nothing itself; calling it runs the static constructor ahead of first use.
		/// </summary>
		public static void nwatp()
		{
		}

		public static Task<Task<T>> rtnpw<T>(Task<T> first, Task<T> second)
		{
			return Task.WhenAny(first, second);
		}

		public static Task<Task> uadma(Task first, Task second)
		{
			return Task.WhenAny(first, second);
		}

		public static Task uwjkg(TimeSpan delay, CancellationToken cancellationToken)
		{
			return Task.Delay(delay, cancellationToken);
		}
	}
}
