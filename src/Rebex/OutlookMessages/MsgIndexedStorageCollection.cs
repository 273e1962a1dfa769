using System.Collections;
using System.Collections.Generic;

namespace Rebex.OutlookMessages
{
	/// <summary>
	/// Ordered list of items that belong to one owner; derived collections keep their lookup
	/// tables in step by overriding the changing members.
	/// </summary>
	internal class MsgIndexedStorageCollection<T> : IEnumerable<T>
	{
		private readonly IProvider owner;
		private readonly List<T> items = new List<T>();

		internal MsgIndexedStorageCollection(IProvider owner)
		{
			this.owner = owner;
		}

		internal IProvider Owner
		{
			get { return this.owner; }
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public T this[int index]
		{
			get { return this.items[index]; }
		}

		internal virtual T Add(T item)
		{
			this.items.Add(item);
			return item;
		}

		internal virtual T Remove(int index)
		{
			T item = this.items[index];
			this.items.RemoveAt(index);
			return item;
		}

		internal virtual bool Remove(T item)
		{
			return this.items.Remove(item);
		}

		internal virtual void Clear()
		{
			this.items.Clear();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
	}
}
