/*
 * Keeps a list of T tied to an owning MsgMessage and records whether the list has changed. Add,
 * Remove, RemoveAt and Clear are virtual; each changes the inner list and sets IsDirty. Count, the
 * indexer and enumeration only read the list and leave the flag alone. No code here resets the
 * flag, so callers clear IsDirty through its setter. The static helpers read the first entry of a
 * CheckedValue list without throwing.
 */
using System.Collections;
using System.Collections.Generic;

namespace qbmws
{
    internal class CheckedList<T> : IEnumerable<T>, IEnumerable
    {
        private readonly MsgMessage owner;

        private readonly List<T> items;

        /// <summary>
        /// Becomes true after any change made through this class and stays true until a caller sets
        /// IsDirty to false.
        /// </summary>
        private bool isDirty;

        internal bool IsDirty
        {
            get
            {
                return this.isDirty;
            }

            set
            {
                this.isDirty = value;
            }
        }

        protected internal MsgMessage Owner
        {
            get
            {
                return this.owner;
            }
        }

        protected List<T> Items
        {
            get
            {
                return this.items;
            }
        }

        protected internal CheckedList(MsgMessage owner)
        {
            this.owner = owner;
            this.items = new List<T>();
        }

        internal static CheckedValue GetFirst(CheckedList<CheckedValue> list)
        {
            // A null or empty list gives null instead of throwing on index 0.
            if (list == null || list.Count == 0)
                return null;

            return list[0];
        }

        internal static string GetFirstValueAsString(CheckedList<CheckedValue> list)
        {
            CheckedValue first = GetFirst(list);
            if (first == null)
                return null;

            // The "as" cast gives null when the first value is not a string, the same result as an
            // empty list.
            return first.Value as string;
        }

        internal virtual T Add(T item)
        {
            this.Items.Add(item);
            this.IsDirty = true;
            return item;
        }

        internal virtual bool Remove(T item)
        {
            // List.Remove takes out only the first equal item. The flag is set only when something
            // was actually removed.
            bool removed = this.Items.Remove(item);
            if (removed)
                this.IsDirty = true;
            return removed;
        }

        internal virtual T RemoveAt(int index)
        {
            // The item is read before removal so it can be returned. An index out of range throws
            // here, before the flag changes.
            T item = this.Items[index];
            this.Items.RemoveAt(index);
            this.IsDirty = true;
            return item;
        }

        internal virtual void Clear()
        {
            this.Items.Clear();
            // The list is marked dirty even if it was already empty.
            this.IsDirty = true;
        }

        public int Count
        {
            get
            {
                return this.Items.Count;
            }
        }

        public T this[int index]
        {
            get
            {
                return this.Items[index];
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }
    }
}
