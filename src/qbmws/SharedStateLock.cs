using System;
using System.Threading.Tasks;

namespace qbmws
{
    /// <summary>
    /// Provides a mechanism for asynchronously sharing an arbitrary piece of logic among multiple tasks.
    /// </summary>
    /// <remarks>This task does not provide reader/writer locks or anything similar, and given this type's ability to invoke and even detach delegates while another delegate is executed, it has an inherent risk of deadlocking its invoking code.</remarks>
    internal class SharedStateLock<TState> : IDisposable
    {

        /// <summary>
        /// Initializes the asynchronous reentrant mutual exclusion lock to the specified state.
        /// </summary>
        /// <param name="state">The initial state. May be <c>null</c>.</param>
        public SharedStateLock(TState state)
        {
            this.SetState(state);
        }

        /// <summary>
        /// One or more pieces of shared data, which may be <c>null</c>.
        /// </summary>
        public TState State
        {
            get
            {
                // This guards only the field. The monitor is separate from the async lock, so
                // reading State outside RunAsync does not wait for a running operation.
                lock (this.asyncLock)
                {
                    return this.state;
                }
            }
        }

        /// <summary>
        /// Disposes the underlying lock.
        /// </summary>
        public void Dispose()
        {
            // Later RunAsync calls then fail with OperationCanceledException; an operation already
            // running is not stopped.
            this.asyncLock.Dispose();
        }

        /// <summary>
        /// Permits only one thread to execute operations represented by the delegate at a time.
        /// </summary>
        /// <param name="operation">The parameterless delegate to execute while reentrancy has not occurred.</param>
        /// <returns>A task that represents the completion of the method.</returns>
        public Task RunAsync(Func<TState, StateSetter, Task> operation)
        {
            // State is read once the lock is held. The operation can replace it through the
            // setter, and the new value is what the next operation receives.
            return this.asyncLock.RunAsync(() => operation(
                this.State, 
                this.SetState), null);
        }

        /// <summary>
        /// Permits only one thread to execute operations represented by the delegate at a time.
        /// </summary>
        /// <typeparam name="TResult">The type of the result returned by the inner operation.</typeparam>
        /// <param name="function">The parameterless delegate to execute while reentrancy has not occurred.</param>
        /// <returns>A task that represents the result of the operation.</returns>
        public Task<TResult> RunAsync<TResult>(Func<TState, StateSetter, Task<TResult>> function)
        {
            return this.asyncLock.RunAsync<TResult>(() => function(
                this.State, 
                this.SetState), null);
        }

        /// <summary>
        /// Sets the state, or registers new state.
        /// </summary>
        /// <param name="state">The state. May be <c>null</c>.</param>
        private void SetState(TState state)
        {
            // Uses the same monitor as the State getter, so a read never sees a half-written
            // value.
            lock (this.asyncLock)
            {
                this.state = state;
            }
        }

        /// <summary>
        /// Delegate used to notify callers about state changes.
        /// </summary>
        /// <param name="state">The (new) state. May be <c>null</c>.</param>
        public delegate void StateSetter(TState state);

        private TState state;

        private readonly AsyncLock asyncLock = new AsyncLock();
    }
}
