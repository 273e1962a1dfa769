using System;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
    /// <summary>
    /// Provides asynchronous mutual exclusion.
    /// </summary>
    internal class AsyncLock : IDisposable
    {

        /// <summary>
        /// Permits only one thread to execute this method at a time.
        /// </summary>
        /// <returns>A task that represents the result of the operation.</returns>
        private async Task<TaskCompletionSource<object>> EnterAsync()
        {
            CancellationToken token = this.cancellation.Token;
            token.ThrowIfCancellationRequested();
            TaskCompletionSource<object> nextTask = new TaskCompletionSource<object>();
            // Swapping in this caller's task before waiting queues callers in arrival order; each
            // one waits only for the caller just ahead of it.
            Task previousTask = Interlocked.Exchange<Task>(ref this.lastTask, nextTask.Task);
            // A predecessor's failure or cancellation is ignored here, so one failed holder does
            // not stop everyone queued behind it.
            try
            {
                await previousTask.ConfigureAwait(false);
            }
            catch
            {
            }
            // Disposal is checked after the wait. Cancelling nextTask then wakes the next caller,
            // which sees the same disposal and cancels in turn.
            this.ThrowIfDisposed(nextTask);
            return nextTask;
        }

        /// <summary>
        /// Cancels the next task and throws when the lock has been disposed.
        /// </summary>
        /// <param name="nextTask">The task to cancel.</param>
        private void ThrowIfDisposed(TaskCompletionSource<object> nextTask)
        {
            if (this.cancellation.IsCancellationRequested)
            {
                nextTask.SetCanceled();
                this.cancellation.Token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Permits only one thread to execute operations represented by the delegate at a time.
        /// </summary>
        /// <param name="operation">The parameterless delegate to execute.</param>
        /// <param name="afterPost">The delegate to execute after the parameterless delegate returns.</param>
        /// <returns>A task that represents the result of the operation.</returns>
        public async Task RunAsync(Func<Task> operation, Action<Task> afterPost = null)
        {
            // Not reentrant: calling RunAsync again from inside operation waits on its own
            // unfinished task and never completes.
            TaskCompletionSource<object> nextTask = await this.EnterAsync().ConfigureAwait(false);
            try
            {
                Task task = operation();
                await task.ConfigureAwait(false);
                if (afterPost != null)
                {
                    afterPost(task);
                }
            }
            finally
            {
                // Released in finally so that a throwing operation or afterPost still lets the
                // next caller in.
                nextTask.SetResult(null);
            }
        }

        /// <summary>
        /// Permits only one thread to execute operations represented by the delegate at a time.
        /// </summary>
        /// <param name="operation">The parameterless delegate to execute.</param>
        /// <param name="afterPost">The delegate to execute after the parameterless delegate returns.</param>
        /// <returns>A task that represents the result of the operation.</returns>
        public async Task<T> RunAsync<T>(Func<Task<T>> operation, Action<Task<T>> afterPost = null)
        {
            TaskCompletionSource<object> nextTask = await this.EnterAsync().ConfigureAwait(false);
            try
            {
                Task<T> task = operation();
                await task.ConfigureAwait(false);
                if (afterPost != null)
                {
                    afterPost(task);
                }
                return task.Result;
            }
            finally
            {
                nextTask.SetResult(null);
            }
        }

        public void Dispose()
        {
            // The current holder is not interrupted; only callers entering or already queued get
            // OperationCanceledException.
            this.cancellation.Cancel();
        }

        public AsyncLock()
        {
        }

        private Task lastTask = TaskEx.CompletedTask;

        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();
    }
}
