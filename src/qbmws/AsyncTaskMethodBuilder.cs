/*
 * Non-generic counterpart that builds a plain Task on a TaskCompletionSource<object>, which
 * SetResult completes with null. Create must run before any other member, because the default
 * struct holds no source. Start runs the first step synchronously, and SetStateMachine does
 * nothing.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Threading.Tasks;

namespace qbmws
{
	[HostProtection(Synchronization = true, ExternalThreading = true)]
	[DebuggerStepThrough]
	internal struct AsyncTaskMethodBuilder
	{
		private TaskCompletionSource<object> m_taskCompletionSource;

		public Task Task
		{
			get
			{
				return m_taskCompletionSource.Task;
			}
		}

		public static AsyncTaskMethodBuilder Create()
		{
			return new AsyncTaskMethodBuilder
			{
				m_taskCompletionSource = new TaskCompletionSource<object>()
			};
		}

		public void SetStateMachine(IAsyncStateMachine stateMachine)
		{
		}

		public void SetResult()
		{
			m_taskCompletionSource.SetResult(null);
		}

		public void SetException(Exception exception)
		{
			// Cancellation exceptions become a canceled task; all others fault the task with that
			// exception.
			if (exception is OperationCanceledException)
			{
				m_taskCompletionSource.SetCanceled();
				return;
			}
			m_taskCompletionSource.SetException(exception);
		}

		[DebuggerStepThrough]
		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
		{
			stateMachine.MoveNext();
		}
	}
}
