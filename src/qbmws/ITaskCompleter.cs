/*
 * Completes the TaskCompletionSource passed on each call, so one completer can serve many sources;
 * each outcome has a Try form that returns a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace qbmws
{
	internal interface ITaskCompleter<T>
	{
		/// <summary>
		/// Named after TaskCompletionSource's own pairs, where TrySet returns false on a task that
		/// has already completed and Set throws.
		/// </summary>
		bool TrySetResult(T result, TaskCompletionSource<T> tcs);
		void SetResult(T result, TaskCompletionSource<T> tcs);
		bool TrySetException(IEnumerable<Exception> exceptions, TaskCompletionSource<T> tcs);
		bool TrySetException(Exception exception, TaskCompletionSource<T> tcs);
		void SetException(IEnumerable<Exception> exceptions, TaskCompletionSource<T> tcs);
		void SetException(Exception exception, TaskCompletionSource<T> tcs);
		bool TrySetCanceled(TaskCompletionSource<T> tcs);
		void SetCanceled(TaskCompletionSource<T> tcs);
	}
}
