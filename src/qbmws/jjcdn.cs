using System;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// Await helpers for tasks: configured awaitables, continuations and results.
	/// </summary>
	internal static class jjcdn
	{
		public static ConfiguredTaskAwaitable<T> czhzp<T>(Task<T> task, bool continueOnCapturedContext)
		{
			return new ConfiguredTaskAwaitable<T>(task, continueOnCapturedContext);
		}

		public static ConfiguredTaskAwaitable woaym(Task task, bool continueOnCapturedContext)
		{
			return new ConfiguredTaskAwaitable(task, continueOnCapturedContext);
		}

		/// <summary>
		/// Runs the action once the task has ended, on the thread that completes it.
		/// </summary>
		public static void rzxpo(Task task, Action<Task> action)
		{
			task.ContinueWith(action, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		/// <summary>
		/// Waits for the task and rethrows its own exception (not an AggregateException) when it failed.
		/// </summary>
		public static void lfpxw(Task task)
		{
			task.GetAwaiter().GetResult();
		}

		public static T wlnmt<T>(Task<T> task)
		{
			return task.GetAwaiter().GetResult();
		}
	}
}
