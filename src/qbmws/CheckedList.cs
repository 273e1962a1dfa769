using System.Collections;
using System.Collections.Generic;

namespace qbmws
{
    /// <summary>
    /// List that records changes in IsDirty. Only Add, Remove, RemoveAt and Clear set it; nothing
    /// here clears it, so the caller must reset it once the change is handled.
    /// </summary>
    internal class CheckedList<T0> : IEnumerable<T0>, IEnumerable
    {
        private readonly rksuj owner;

        private readonly List<T0> items;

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

        protected internal rksuj Owner
        {
            get
            {
                return this.owner;
            }
        }

        protected List<T0> Items
        {
            get
            {
                return this.items;
            }
        }

        protected internal CheckedList(rksuj owner)
        {
            this.owner = owner;
            this.items = new List<T0>();
        }

        internal static CheckedValue GetFirst(CheckedList<CheckedValue> list)
        {
            // A null or empty list gives null instead of throwing.
            if (list == null || list.Count == 0)
                return null;

            return list[0];
        }

        internal static string GetFirstValueAsString(CheckedList<CheckedValue> list)
        {
            CheckedValue first = GetFirst(list);
            if (first == null)
                return null;

            // Gives null when the first value is not a string.
            return first.Value as string;
        }

        internal virtual T0 Add(T0 item)
        {
            this.Items.Add(item);
            // Always marks dirty, even when the item is a duplicate.
            this.IsDirty = true;
            return item;
        }

        internal virtual bool Remove(T0 item)
        {
            bool removed = this.Items.Remove(item);
            // Marks dirty only when an item was actually removed.
            if (removed)
                this.IsDirty = true;
            return removed;
        }

        internal virtual T0 RemoveAt(int index)
        {
            // The item is read first so it can be returned. An out-of-range index throws here,
            // before anything changes.
            T0 item = this.Items[index];
            this.Items.RemoveAt(index);
            this.IsDirty = true;
            return item;
        }

        internal virtual void Clear()
        {
            this.Items.Clear();
            // Marks dirty even if the list was already empty.
            this.IsDirty = true;
        }

        public int Count
        {
            get
            {
                return this.Items.Count;
            }
        }

        public T0 this[int index]
        {
            get
            {
                return this.Items[index];
            }
        }

        public IEnumerator<T0> GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }
    }
}
