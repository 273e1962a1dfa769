using System;
using System.Collections.Generic;
using System.Linq;
#if !NETSTANDARD1_3
using System.Collections.Concurrent;
#endif
using System.Threading;
using System.Collections;

namespace qbmws
{
	/// <summary>
	/// Thread-safe <see cref="List{T}"/> alternative.
	/// </summary>
    /// <seealso cref="System.Collections.Generic.IEnumerable{T}" />
    /// <seealso cref="System.Collections.IEnumerable" />
    internal class SynchronizedList<T> : IEnumerable<T>, IEnumerable
    {
        /// <summary>
        /// List with the stored items
        /// </summary>
        private readonly List<T> items;

        /// <summary>
        /// Lock object
        /// </summary>
        private readonly object syncRoot;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizedList{T}"/> class.
        /// </summary>
        public SynchronizedList()
        {
            items = new List<T>();
            syncRoot = new object();
        }

        /// <summary>
        /// Adds the specified item to the collection.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(T item)
        {
            lock (syncRoot)
            {
                items.Add(item);
            }
        }

        /// <summary>
        /// Adds the range of items to the collection.
        /// </summary>
        /// <param name="collection">The collection of items.</param>
        public void AddRange(IEnumerable<T> collection)
        {
            lock (syncRoot)
            {
                items.AddRange(collection);
            }
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>true is item has been removed, otherwise false.</returns>
        public bool Remove(T item)
        {
            lock (syncRoot)
            {
                return items.Remove(item);
            }
        }

        /// <summary>
        /// Determines whether the specified item exists in the collection.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>true if item is present in collection, otherwise false.</returns>
        public bool Contains(T item)
        {
            lock (syncRoot)
            {
                return items.Contains(item);
            }
        }

        /// <summary>
        /// Returns a <see cref="List{T}"/> with the items of the collection.
        /// </summary>
        /// <returns>A new <see cref="List{T}"/> with the items.</returns>
        public List<T> ToList()
        {
            lock (syncRoot)
            {
                return new List<T>(items);
            }
        }

        /// <summary>
        /// Gets the count of items in the collection.
        /// </summary>
        /// <value>The count of items.</value>
        public int Count
        {
            get
            {
                lock (syncRoot)
                {
                    return items.Count;
                }
            }
        }

        /// <summary>
        /// Removes the first item of the collection.
        /// </summary>
        /// <returns>The first item, or an empty result if the collection is empty.</returns>
        public Maybe<T> TakeFirst()
        {
            lock (syncRoot)
            {
                if (items.Count == 0)
                {
                    return MaybeFactory.None<T>();
                }

                var first = MaybeFactory.Some(items[0]);
                items.RemoveAt(0);

                return first;
            }
        }

        /// <summary>
        /// Returns an array that contains the elements from the collection.
        /// </summary>
        /// <returns>An array.</returns>
        public T[] ToArray()
        {
            lock (syncRoot)
            {
                return items.ToArray();
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return ToList().GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the item at the specified index.
        /// </summary>
        public T this[int index]
        {
            get
            {
                lock (syncRoot)
                {
                    return items[index];
                }
            }
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            lock (syncRoot)
            {
                items.Clear();
            }
        }
    }
}
