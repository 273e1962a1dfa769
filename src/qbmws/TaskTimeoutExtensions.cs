/*
 * Wraps a task so that awaiting it fails with TimeoutException after a time limit, or ends
 * canceled when a CancellationToken fires; the wrapped task itself is never stopped. The public
 * methods check their arguments and return the original task when no wrapper is needed. Otherwise
 * the Core methods race the task, via TaskEx.WhenAny, against a delay or a TaskCompletionSource
 * that the token cancels. WithTimeoutAndCancellation applies the timeout first and then wraps that
 * result for cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	internal static class TaskTimeoutExtensions
	{
		public static Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeout)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			// Negative timeouts throw, except a value equal to TaskEx.InfiniteTimeSpan, which returns the task
			// unchanged.
			if (timeout < TimeSpan.Zero)
			{
				if (timeout == TaskEx.InfiniteTimeSpan)
				{
					return task;
				}
				throw new ArgumentOutOfRangeException("timeout");
			}
			// A completed task is returned as is, even with a zero timeout; only a pending task
			// gets the timed wrapper.
			if (!task.IsCompleted)
			{
				return WithTimeoutCore(task, timeout);
			}
			return task;
		}

		public static Task WithTimeout(this Task task, TimeSpan timeout)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			// Applies the same rules as the generic overload: an infinite timeout passes through,
			// and any other negative value throws.
			if (timeout < TimeSpan.Zero)
			{
				if (timeout == TaskEx.InfiniteTimeSpan)
				{
					return task;
				}
				throw new ArgumentOutOfRangeException("timeout");
			}
			if (!task.IsCompleted)
			{
				return WithTimeoutCore(task, timeout);
			}
			return task;
		}

		public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			// A default token equals CancellationToken.None and can never be canceled, so no
			// registration is needed. A token that is already canceled throws
			// OperationCanceledException from this call rather than returning a canceled task.
			if (task.IsCompleted || cancellationToken.Equals(CancellationToken.None))
			{
				return task;
			}
			cancellationToken.ThrowIfCancellationRequested();
			return WithCancellationCore(task, cancellationToken);
		}

		public static Task WithCancellation(this Task task, CancellationToken cancellationToken)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			if (task.IsCompleted || cancellationToken.Equals(CancellationToken.None))
			{
				return task;
			}
			cancellationToken.ThrowIfCancellationRequested();
			return WithCancellationCore(task, cancellationToken);
		}

		public static Task WithTimeoutAndCancellation(this Task task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			return WithCancellation(WithTimeout(task, timeout), cancellationToken);
		}

		public static Task<T> WithTimeoutAndCancellation<T>(this Task<T> task, TimeSpan timeout, CancellationToken cancellationToken)
		{
			return WithCancellation(WithTimeout(task, timeout), cancellationToken);
		}

		private static async Task<T> WithCancellationCore<T>(Task<T> task, CancellationToken cancellationToken)
		{
			var cancelSource = new TaskCompletionSource<T>();
			// When the token fires, the registration cancels cancelSource. Leaving the using block
			// disposes the registration, which unregisters the callback.
			using (cancellationToken.Register(state => ((TaskCompletionSource<T>)state).TrySetCanceled(), cancelSource))
			{
				// WhenAny yields whichever task finished first. Awaiting that task again passes on
				// its result, fault or cancellation. If the token wins, the original task keeps
				// running.
				Task<T> completed = await TaskAwaitHelper.ConfigureAwait(TaskEx.WhenAny(task, cancelSource.Task), false);
				return await TaskAwaitHelper.ConfigureAwait(completed, false);
			}
		}

		private static async Task WithCancellationCore(Task task, CancellationToken cancellationToken)
		{
			// TaskCompletionSource needs a type argument; VoidResult fills it because no value is
			// produced.
			var cancelSource = new TaskCompletionSource<VoidResult>();
			using (cancellationToken.Register(state => ((TaskCompletionSource<VoidResult>)state).TrySetCanceled(), cancelSource))
			{
				Task completed = await TaskAwaitHelper.ConfigureAwait(TaskEx.WhenAny(task, cancelSource.Task), false);
				await TaskAwaitHelper.ConfigureAwait(completed, false);
			}
		}

		private static async Task WithTimeoutCore(Task task, TimeSpan timeout)
		{
			using (var timeoutSource = new CancellationTokenSource())
			{
				// When the task wins, timeoutSource is cancelled to stop the pending delay. The
				// using block disposes the source on every path.
				Task delay = TaskEx.Delay(timeout, timeoutSource.Token);
				Task completed = await TaskAwaitHelper.ConfigureAwait(TaskEx.WhenAny(task, delay), false);
				// A reference comparison tells whether the delay or the task finished first. A won
				// delay throws TimeoutException while the task keeps running.
				if (completed == delay)
				{
					throw new TimeoutException();
				}
				timeoutSource.Cancel();
				await TaskAwaitHelper.ConfigureAwait(completed, false);
			}
		}

		private static async Task<T> WithTimeoutCore<T>(Task<T> task, TimeSpan timeout)
		{
			using (var timeoutSource = new CancellationTokenSource())
			{
				Task delay = TaskEx.Delay(timeout, timeoutSource.Token);
				Task completed = await TaskAwaitHelper.ConfigureAwait(TaskEx.WhenAny(task, delay), false);
				if (completed == delay)
				{
					throw new TimeoutException();
				}
				timeoutSource.Cancel();
				// Awaits task rather than completed, because completed is typed as Task and
				// carries no result.
				return await TaskAwaitHelper.ConfigureAwait(task, false);
			}
		}
	}
}
