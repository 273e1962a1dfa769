using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace qbmws
{
    /// <summary>
    /// This class is a copy of System.Threading.ThreadLocal but it fixes the problem with "trimming" in iOS runtime.
    /// </summary>
    internal class TrimSafeThreadLocal<T> : IDisposable
    {
        /// <summary>
        /// Cached delegate that produces the initial value for a thread.
        /// </summary>
        private readonly Func<int, Boxed> factory;

        /// <summary>
        /// Holds the thread-local data as a thread-safe dictionary.
        /// </summary>
        private readonly ConcurrentDictionary<int, Boxed> values;

        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrimSafeThreadLocal{T}"/> class.
        /// </summary>
        /// <remarks>
        /// Each thread starts with the default value of <typeparamref name="T"/>.
        /// </remarks>
        public TrimSafeThreadLocal()
        {
            // The default value is boxed through the implicit conversion, so every new thread gets
            // its own Boxed holder.
            factory = key => (Boxed)default(T);
           
            values = new ConcurrentDictionary<int, Boxed>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrimSafeThreadLocal{T}"/> class with the
        /// specified <paramref name="valueFactory"/> function.
        /// </summary>
        /// <param name="valueFactory">The <see cref="Func{T}"/> invoked to produce a lazily-initialized value when 
        /// an attempt is made to retrieve <see cref="Value"/> without it having been previously initialized.</param>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="valueFactory"/> argument is null.
        /// </exception>
        public TrimSafeThreadLocal(Func<T> valueFactory)
        {
            if (valueFactory == null)
                throw new ArgumentNullException("valueFactory");

            // Factory exceptions are captured and stored, not thrown. Every later read on that
            // thread rethrows the stored exception.
            factory = key =>
            {
                try
                {
                    return valueFactory();
                }
                catch (Exception thrownException)
                {
                    return thrownException;
                }
            };
         
            values = new ConcurrentDictionary<int, Boxed>();
        }

        /// <summary>
        /// Gets or sets the value of this instance for the current thread.
        /// </summary>
        public T Value
        {
            get
            {
                CheckDisposed();
                // Values are keyed by the current thread's hash code. GetOrAdd may run the factory
                // more than once under a race, but only one result is stored.
                Boxed partition = values.GetOrAdd(Thread.CurrentThread.GetHashCode(), factory);

                return partition.Value;
            }
            set
            {
                CheckDisposed();
                // Setting a value replaces the holder, which also clears any stored factory
                // exception for this thread.
                values[Thread.CurrentThread.GetHashCode()] = (Boxed)value;
            }
        }

        /// <summary>
        /// Gets all of the values that have been created for all access threads.
        /// </summary>
        public IList<T> Values
        {
            get
            {
                CheckDisposed();
                // A snapshot of values for all threads is taken. A stored exception for any thread
                // makes this property throw.
                return values.Values.Select(p => p.Value).ToList();
            }
        }

        /// <summary>
        /// Gets whether <see cref="Value"/> is initialized on the current thread.
        /// </summary>
        public bool IsValueCreated
        {
            get
            {
                CheckDisposed();
                return values.ContainsKey(Thread.CurrentThread.GetHashCode());
            }
        }

        /// <summary>
        /// Releases the resources used by this <see cref="TrimSafeThreadLocal{T}" />.
        /// </summary>
        /// <remarks>
        /// Unlike most of the members of <see cref="TrimSafeThreadLocal{T}"/>, this method is not thread-safe.
        /// </remarks>
        public void Dispose()
        {
            // disposed is set only after clearing and is not synchronized, so concurrent calls may
            // clear the values twice.
            if (disposed) return;
            Dispose(true);
            disposed = true;
            GC.SuppressFinalize(this);
        }

        public void Reset()
        {
            CheckDisposed();
            Boxed removed;
            // Removing the entry makes the next read on this thread run the factory again.
            values.TryRemove(Thread.CurrentThread.GetHashCode(), out removed);
        }

        public void ResetAll()
        {
            CheckDisposed();
            ClearValues();
        }

        protected virtual void Dispose(bool disposing)
        {
            // From the finalizer, the dictionary is left alone because it may already have been
            // finalized.
            if (!disposing) return;
            ClearValues();
        }

        private void CheckDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        private void ClearValues()
        {
            values.Clear();
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~TrimSafeThreadLocal()
        {
            Dispose(false);
        }

        /// <summary>
        /// A private class to encapsulate all of the thread-local data.
        /// </summary>
        private class Boxed
        {
            /// <summary>
            /// Gets the or sets the value.
            /// </summary>
            /// <value>The value.</value>
            public T Value
            {
                get
                {
                    if (Exception != null)
                    {
                        // Rethrowing the stored exception resets its stack trace to this point.
                        throw Exception;
                    }

                    return value;
                }
                private set
                {
                    this.value = value;
                }
            }

            private T value;

            private Exception Exception
            {
                get { return exception; }
                set { exception = value; }
            }

            private Exception exception;

            public static implicit operator Boxed(T value)
            {
                return new Boxed { Value = value };
            }

            public static implicit operator Boxed(Exception exception)
            {
                return new Boxed { Exception = exception };
            }
        }
    }
}
