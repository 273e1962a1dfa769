/*
 * Awaitable wrapper for Task<TResult> that lets await choose whether to resume on the captured
 * SynchronizationContext. GetAwaiter returns the struct itself, and every member forwards to the
 * inner ConfiguredTaskAwaiter, which rejects a null task.
 */
using System;
using System.Threading.Tasks;

namespace qbmws
{
	internal struct ConfiguredTaskAwaitable<TResult> : IAwaiter
	{
		private ConfiguredTaskAwaiter<TResult> m_awaiter;

		internal ConfiguredTaskAwaitable(Task<TResult> task, bool continueOnCapturedContext)
		{
			m_awaiter = new ConfiguredTaskAwaiter<TResult>(task, continueOnCapturedContext);
		}

		public ConfiguredTaskAwaitable<TResult> GetAwaiter()
		{
			return this;
		}

		public bool IsCompleted
		{
			get
			{
				return m_awaiter.IsCompleted;
			}
		}

		public void OnCompleted(Action continuation)
		{
			m_awaiter.OnCompleted(continuation);
		}

		public TResult GetResult()
		{
			return m_awaiter.GetResult();
		}
	}
}
