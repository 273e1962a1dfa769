/*
 * Awaiter that holds a Task<TResult> and the continueOnCapturedContext flag, and rejects a null
 * task when constructed. IsCompleted lets await skip scheduling when the task has already
 * finished. OnCompleted passes the continuation and the flag to AwaitHelper.ScheduleContinuation.
 * GetResult asks TaskAwaitHelper.GetResult for the value.
 */
using System;
using System.Security.Permissions;
using System.Threading.Tasks;

namespace qbmws
{
	[HostProtection(Synchronization = true, ExternalThreading = true)]
	internal struct ConfiguredTaskAwaiter<TResult> : IAwaiter
	{
		private readonly Task<TResult> m_task;

		private readonly bool m_continueOnCapturedContext;

		internal ConfiguredTaskAwaiter(Task<TResult> task, bool continueOnCapturedContext)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			m_task = task;
			m_continueOnCapturedContext = continueOnCapturedContext;
		}

		public bool IsCompleted
		{
			get
			{
				return m_task.IsCompleted;
			}
		}

		public void OnCompleted(Action continuation)
		{
			AwaitHelper.ScheduleContinuation(m_task, continuation, m_continueOnCapturedContext);
		}

		public TResult GetResult()
		{
			return TaskAwaitHelper.GetResult(m_task);
		}
	}
}
