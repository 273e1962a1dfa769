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
    /// <seealso cref="System.Collections.Generic.IEnumerable{T0}" />
    /// <seealso cref="System.Collections.IEnumerable" />
    internal class SynchronizedList<T0> : IEnumerable<T0>, IEnumerable
    {
        /// <summary>
        /// List with the stored items
        /// </summary>
        private readonly List<T0> items;

        /// <summary>
        /// Lock object
        /// </summary>
        private readonly object syncRoot;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizedList{T}"/> class.
        /// </summary>
        public SynchronizedList()
        {
            items = new List<T0>();
            syncRoot = new object();
        }

        /// <summary>
        /// Adds the specified item to the collection.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(T0 item)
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
        public void AddRange(IEnumerable<T0> collection)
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
        public bool Remove(T0 item)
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
        public bool Contains(T0 item)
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
        public List<T0> ToList()
        {
            lock (syncRoot)
            {
                return new List<T0>(items);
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
        public Maybe<T0> TakeFirst()
        {
            lock (syncRoot)
            {
                if (items.Count == 0)
                {
                    return MaybeFactory.None<T0>();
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
        public T0[] ToArray()
        {
            lock (syncRoot)
            {
                return items.ToArray();
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<T0> GetEnumerator()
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
        public T0 this[int index]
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
