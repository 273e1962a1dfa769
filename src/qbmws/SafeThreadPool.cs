using System;
using System.Threading;

#nullable disable

namespace qbmws
{
	internal class SafeThreadPool
	{
		/// <summary>
		/// Queues an action on the system thread pool without raising exceptions.
		/// </summary>
		/// <param name="action">The action to execute on pool thread.</param>
		/// <exception cref="ArgumentNullException"><paramref name="action"/> is null.</exception>
		/// <exception cref="InvalidOperationException">It was not possible to queue the action.</exception>
		public static void QueueUserWorkItem(Action action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

		    // A false return from QueueUserWorkItem is turned into an exception. TryQueueUserWorkItem returns
		    // that result instead.
		    if (!ThreadPool.QueueUserWorkItem(state =>
		    {
		        try
		        {
		            action();
		        }
		        catch
		        {
		            // MUST: Otherwise this exception will be thrown from actual thread pool thread and will terminate the application.
		        }
		    }))
            {
				throw new InvalidOperationException("Unable to queue work item.");
            }
		}

		/// <summary>
		/// Queues a method for execution on a thread pool thread without raising exceptions.
		/// </summary>
		/// <param name="waitCallback">A <see cref="WaitCallback"/> representing the method to execute.</param>
		/// <param name="state">Object to be passed to the method.</param>
		/// <returns>true if the work item was successfully queued; otherwise, false.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="waitCallback"/> is null.</exception>
		public static bool TryQueueUserWorkItem(WaitCallback waitCallback, object state = null)
		{
			if (waitCallback == null)
			{
				throw new ArgumentNullException("waitCallback");
			}

			// state is captured by the closure, so the pool's own state argument is unused.
			return ThreadPool.QueueUserWorkItem(_ =>
			{
			    try
			    {
			        waitCallback(state);
			    }
			    catch
			    {
			        // MUST: Otherwise this exception will be thrown from actual thread pool thread and will terminate the application.
			    }
			});
		}
	}
}
