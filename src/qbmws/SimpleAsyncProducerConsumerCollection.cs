using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
    /// <summary>
    /// Supports asynchronously adding elements from multiple threads and taking elements as asynchronously-available.
    /// </summary>
    /// <typeparam name="T">Specifies the type of elements in the collection.</typeparam>
	internal class SimpleAsyncProducerConsumerCollection<T> : IAsyncQueue<T>, IDisposable
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleAsyncProducerConsumerCollection{T}"/> class.
        /// </summary>
        public SimpleAsyncProducerConsumerCollection()
            : this(new ConcurrentQueue<T>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleAsyncProducerConsumerCollection{T}"/> class with a collection to hold elements.
        /// </summary>
        /// <param name="innerCollection">The collection to hold elements.</param>
        /// <exception cref="ArgumentNullException"><paramref name="innerCollection"/> is null.</exception>
        public SimpleAsyncProducerConsumerCollection(IProducerConsumerCollection<T> innerCollection)
        {
            if (innerCollection == null)
            {
                throw new ArgumentNullException("innerCollection");
            }
            // TryTake order follows the inner collection, which is first-in first-out for the
            // default ConcurrentQueue.
            this.innerCollection = innerCollection;
            // The count starts at zero, so a take waits until an add signals; int.MaxValue leaves
            // no practical cap on pending signals.
            this.semaphore = new AsyncSemaphore(0, int.MaxValue);
            this.disposed = false;
            // Cached once so that each take reuses this delegate instead of allocating a new one.
            this.takeContinuation = new Func<Task, T>(this.TakeAfterWait);
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <exception cref="ObjectDisposedException">The collection has been disposed.</exception>
        public void Add(T item)
        {
            this.ThrowIfDisposed();
            this.AddItem(item);
        }

        /// <summary>
        /// Asynchronously adds an item to the collection.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <exception cref="ObjectDisposedException">The collection has been disposed.</exception>
        public Task AddAsync(T item)
        {
            this.ThrowIfDisposed();
            this.AddItem(item);
            // The add is done synchronously before returning; nothing is awaited.
            return TaskEx.CompletedTask;
        }

        /// <summary>
        /// Asynchronously takes an item from the collection.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token to use to cancel the take.</param>
        /// <returns>A task that represents the retrieval of an item.</returns>
        /// <exception cref="ObjectDisposedException">The collection has been disposed.</exception>
        public Task<T> TakeAsync(CancellationToken cancellationToken)
        {
            this.ThrowIfDisposed();
            return this.TakeItemAsync(cancellationToken);
        }

        /// <summary>
        /// Copies the elements contained in the collection to a new array.
        /// </summary>
        /// <returns>A new array containing the elements.</returns>
        /// <exception cref="ObjectDisposedException">The collection has been disposed.</exception>
        public T[] ToArray()
        {
            this.ThrowIfDisposed();
            // This is a snapshot: the items stay in the collection and the semaphore count is
            // unchanged.
            return this.innerCollection.ToArray();
        }

        public void Dispose()
        {
            // Only the first call reaches the disposal step; later calls do nothing.
            if (!this.disposed)
            {
                DelegateHelper.RunIgnoringExceptions(new Action(this.DisposeSemaphore));
                this.disposed = true;
            }
        }

        /// <summary>
        /// Verifies that the object has not been disposed.
        /// </summary>
        protected void ThrowIfDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("SimpleAsyncProducerConsumerCollection");
            }
        }

        /// <summary>
        /// Asynchronously takes an item from the collection.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token to use to cancel the take.</param>
        /// <returns>A task that represents the retrieval of an item.</returns>
        private Task<T> TakeItemAsync(CancellationToken cancellationToken)
        {
            // If the wait faults or is cancelled, the continuation is skipped and the returned
            // task ends Canceled rather than carrying the wait's exception. CancellationToken.None
            // keeps the caller's token from cancelling the take once the wait has succeeded.
            return this.semaphore.WaitOneAsync(cancellationToken).ContinueWith<T>(this.takeContinuation, CancellationToken.None, TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        /// <summary>
        /// Takes an item from the collection.
        /// </summary>
        /// <returns>The retrieve item.</returns>
        private T TakeItem()
        {
            T t;
            if (!this.innerCollection.TryTake(out t))
            {
                // Reached only when the inner collection holds fewer items than were signalled,
                // for example if it is also drained outside this class.
                throw new InvalidOperationException(CouldNotTakeMessage);
            }
            return t;
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">The item.</param>
        private void AddItem(T item)
        {
            // A rejected item is never signalled, which keeps signals equal to stored items.
            if (!this.innerCollection.TryAdd(item))
            {
                throw new InvalidOperationException(CouldNotAddMessage);
            }
            // Signal only after the item is stored, so that a woken taker finds it.
            this.semaphore.ReleaseOne();
        }

        private T TakeAfterWait(Task waitTask)
        {
            return this.TakeItem();
        }

        private void DisposeSemaphore()
        {
            this.semaphore.Dispose();
        }

        private const string CouldNotAddMessage = "Could not add item to the collection.";

        private const string CouldNotTakeMessage = "Could not take item from the collection.";

        private readonly AsyncSemaphore semaphore;

        private readonly IProducerConsumerCollection<T> innerCollection;

        private bool disposed;

        private readonly Func<Task, T> takeContinuation;
    }
}
