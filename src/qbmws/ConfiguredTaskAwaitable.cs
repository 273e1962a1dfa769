/*
 * Non-generic awaitable for Task that carries the continueOnCapturedContext choice. GetAwaiter
 * returns the struct itself, and every member forwards to a ConfiguredTaskAwaiter, whose
 * constructor rejects a null task.
 */
using System;
using System.Threading.Tasks;

namespace qbmws
{
	internal struct ConfiguredTaskAwaitable : IAwaiter
	{
		private ConfiguredTaskAwaiter m_awaiter;

		internal ConfiguredTaskAwaitable(Task task, bool continueOnCapturedContext)
		{
			m_awaiter = new ConfiguredTaskAwaiter(task, continueOnCapturedContext);
		}

		public ConfiguredTaskAwaitable GetAwaiter()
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

		public void GetResult()
		{
			m_awaiter.GetResult();
		}
	}
}
