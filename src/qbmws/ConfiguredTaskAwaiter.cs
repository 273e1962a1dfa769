/*
 * Non-generic awaiter that holds a Task and the continueOnCapturedContext flag, and throws
 * ArgumentNullException for a null task. IsCompleted reports the task's state so await can skip
 * scheduling. OnCompleted hands the continuation and the flag to AwaitHelper.ScheduleContinuation.
 * GetResult calls TaskAwaitHelper.GetResult and discards its value.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Threading.Tasks;

namespace qbmws
{
	[DebuggerStepThrough]
	[HostProtection(Synchronization = true, ExternalThreading = true)]
	internal struct ConfiguredTaskAwaiter : IAwaiter
	{
		private readonly Task m_task;

		private readonly bool m_continueOnCapturedContext;

		internal ConfiguredTaskAwaiter(Task task, bool continueOnCapturedContext)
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

		public void GetResult()
		{
			TaskAwaitHelper.GetResult(m_task);
		}
	}
}
