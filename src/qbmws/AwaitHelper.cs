/*
 * Schedules an awaiter's continuation to run once a task completes. When continueOnCapturedContext
 * is true and a SynchronizationContext is current, the continuation is posted to that context.
 * Otherwise it is called directly from the continuation registered through
 * TaskAwaitHelper.ContinueWithSynchronously. The static constructor calls TaskEx.EnsureInitialized
 * before first use.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	internal static class AwaitHelper
	{
		static AwaitHelper()
		{
			TaskEx.EnsureInitialized();
		}

		internal static void ScheduleContinuation(Task task, Action continuation, bool continueOnCapturedContext)
		{
			if (task == null)
				throw new ArgumentNullException("task");
			if (continuation == null)
				throw new ArgumentNullException("continuation");
			// The context is read when scheduling, not when the task completes, so a continuation
			// goes back to the context of the code that awaited.
			SynchronizationContext context = (continueOnCapturedContext ? SynchronizationContext.Current : null);
			Action<Task> action;
			if (context != null)
			{
				action = t => PostContinuation(context, continuation);
			}
			else
			{
				action = t => continuation();
			}
			TaskAwaitHelper.ContinueWithSynchronously(task, action);
		}

		private static void PostContinuation(SynchronizationContext context, Action continuation)
		{
			context.Post(state => continuation(), null);
		}
	}
}
