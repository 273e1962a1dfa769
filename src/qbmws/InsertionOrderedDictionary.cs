/*
 * Keeps each entry twice: once in a list that holds the order of adding, and once as a
 * key-to-position map for hashed lookups. Enumeration, Keys, Values and CopyTo all follow the
 * list. Every change must update both parts so that they stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace qbmws
{
	/// <summary>
	/// A dictionary that keeps its entries in the order they were added. Reading a missing key
	/// gives the default value instead of throwing.
	/// </summary>
	internal class InsertionOrderedDictionary<TKey, TValue> : ICollection<KeyValuePair<TKey, TValue>>
	{
		/// <summary>
		/// Maps each key to the position of its entry in entries, comparing keys with the comparer
		/// that was passed in.
		/// </summary>
		private readonly Dictionary<TKey, int> index;
		private readonly List<KeyValuePair<TKey, TValue>> entries = new List<KeyValuePair<TKey, TValue>>();

		public InsertionOrderedDictionary(IEqualityComparer<TKey> comparer)
		{
			index = new Dictionary<TKey, int>(comparer);
		}

		public TValue this[TKey key]
		{
			get
			{
				int i;
				return index.TryGetValue(key, out i) ? entries[i].Value : default(TValue);
			}
			set
			{
				int i;
				// Replacing a value keeps the entry's position and its original key instance, so
				// the order does not change.
				if (index.TryGetValue(key, out i))
					entries[i] = new KeyValuePair<TKey, TValue>(entries[i].Key, value);
				else
					Add(key, value);
			}
		}

		public ICollection<TKey> Keys
		{
			// Each call builds a new list, so later changes to the dictionary do not show in it.
			get { return entries.ConvertAll(e => e.Key); }
		}

		public ICollection<TValue> Values
		{
			get { return entries.ConvertAll(e => e.Value); }
		}

		public int Count
		{
			get { return entries.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Add(TKey key, TValue value)
		{
			// The index is added first, so a duplicate key throws before entries changes. The new
			// entry's position is the old count.
			index.Add(key, entries.Count);
			entries.Add(new KeyValuePair<TKey, TValue>(key, value));
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			index.Clear();
			entries.Clear();
		}

		public bool ContainsKey(TKey key)
		{
			return index.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			int i;
			// The value is compared with the default comparer of TValue, not with the key
			// comparer.
			return index.TryGetValue(item.Key, out i) && EqualityComparer<TValue>.Default.Equals(entries[i].Value, item.Value);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			int i;
			bool found = index.TryGetValue(key, out i);
			value = found ? entries[i].Value : default(TValue);
			return found;
		}

		public bool Remove(TKey key)
		{
			int i;
			if (!index.TryGetValue(key, out i))
				return false;
			entries.RemoveAt(i);
			index.Remove(key);
			// Entries after the removed one move down one place, so their stored positions are
			// rewritten. Example: removing b from [a, b, c] moves c from 2 to 1.
			for (int j = i; j < entries.Count; j++)
				index[entries[j].Key] = j;
			return true;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return Contains(item) && Remove(item.Key);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			entries.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Enumerates the entries in the order they were added.
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
