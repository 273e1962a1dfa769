/*
 * Builds the Task<TResult> an async method returns, backed by a TaskCompletionSource. Create must
 * be called first, because a default struct has no source, and Task, SetResult and SetException
 * would fail on it. Start runs the state machine's first step synchronously on the caller's
 * thread. SetStateMachine does nothing.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Threading.Tasks;

namespace qbmws
{
	[HostProtection(Synchronization = true, ExternalThreading = true)]
	[DebuggerStepThrough]
	internal struct AsyncTaskMethodBuilder<TResult>
	{
		private TaskCompletionSource<TResult> m_taskCompletionSource;

		public Task<TResult> Task
		{
			get
			{
				return m_taskCompletionSource.Task;
			}
		}

		public static AsyncTaskMethodBuilder<TResult> Create()
		{
			return new AsyncTaskMethodBuilder<TResult>
			{
				m_taskCompletionSource = new TaskCompletionSource<TResult>()
			};
		}

		public void SetStateMachine(IAsyncStateMachine stateMachine)
		{
		}

		public void SetResult(TResult result)
		{
			m_taskCompletionSource.SetResult(result);
		}

		/// <summary>
		/// An OperationCanceledException leaves the task canceled rather than faulted. Any other
		/// exception faults it.
		/// </summary>
		public void SetException(Exception exception)
		{
			if (exception is OperationCanceledException)
			{
				m_taskCompletionSource.SetCanceled();
				return;
			}
			m_taskCompletionSource.SetException(exception);
		}

		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
		{
			stateMachine.MoveNext();
		}
	}
}
