using System;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// Task helpers: a completed task, the infinite timeout, delays and waits for the first of two tasks.
	/// </summary>
	internal static class TaskEx
	{
		public static readonly Task CompletedTask;

		public static readonly TimeSpan InfiniteTimeSpan = Timeout.InfiniteTimeSpan;

		static TaskEx()
		{
			CompletedTask = Task.CompletedTask;
		}

		/// <summary>
		/// Does nothing itself; calling it runs the static constructor ahead of first use.
		/// </summary>
		public static void EnsureInitialized()
		{
		}

		public static Task<Task<T>> WhenAny<T>(Task<T> first, Task<T> second)
		{
			return Task.WhenAny(first, second);
		}

		public static Task<Task> WhenAny(Task first, Task second)
		{
			return Task.WhenAny(first, second);
		}

		public static Task Delay(TimeSpan delay, CancellationToken cancellationToken)
		{
			return Task.Delay(delay, cancellationToken);
		}
	}
}
