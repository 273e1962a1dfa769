using System;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// Await helpers for tasks: configured awaitables, continuations and results.
	/// </summary>
	internal static class TaskAwaitHelper
	{
		public static ConfiguredTaskAwaitable<T> ConfigureAwait<T>(Task<T> task, bool continueOnCapturedContext)
		{
			return new ConfiguredTaskAwaitable<T>(task, continueOnCapturedContext);
		}

		public static ConfiguredTaskAwaitable ConfigureAwait(Task task, bool continueOnCapturedContext)
		{
			return new ConfiguredTaskAwaitable(task, continueOnCapturedContext);
		}

		/// <summary>
		/// Runs the action once the task has ended, on the thread that completes it.
		/// </summary>
		public static void ContinueWithSynchronously(Task task, Action<Task> action)
		{
			task.ContinueWith(action, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		/// <summary>
		/// Waits for the task and rethrows its own exception (not an AggregateException) when it failed.
		/// </summary>
		public static void GetResult(Task task)
		{
			task.GetAwaiter().GetResult();
		}

		public static T GetResult<T>(Task<T> task)
		{
			return task.GetAwaiter().GetResult();
		}
	}
}
