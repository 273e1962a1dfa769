/*
 * Drives async void methods, which return no task, so their exceptions have nowhere to be stored.
 * Create captures the current SynchronizationContext. When a context was captured, SetException
 * posts ExceptionHelper.Rethrow to it; otherwise it throws directly on the calling thread.
 * SetResult and SetStateMachine do nothing, and Start runs the first step synchronously.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Threading;

namespace qbmws
{
	[HostProtection(Synchronization = true, ExternalThreading = true)]
	[DebuggerStepThrough]
	internal struct AsyncVoidMethodBuilder
	{
		private SynchronizationContext m_synchronizationContext;

		public static AsyncVoidMethodBuilder Create()
		{
			return new AsyncVoidMethodBuilder
			{
				m_synchronizationContext = SynchronizationContext.Current
			};
		}

		public void SetStateMachine(IAsyncStateMachine stateMachine)
		{
		}

		public void SetResult()
		{
		}

		public void SetException(Exception exception)
		{
			if (m_synchronizationContext != null)
			{
				m_synchronizationContext.Post(state => ExceptionHelper.Rethrow(exception), null);
				return;
			}
			throw exception;
		}

		[DebuggerStepThrough]
		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
		{
			stateMachine.MoveNext();
		}
	}
}
