using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Rebex.Mime.Headers;


namespace qbmws
{
	/// <summary>
	/// Keys compare with OrdinalIgnoreCase, so "Content-Type" and "content-type" name the same
	/// entry.
	/// </summary>
	[Serializable]
    internal class CaseInsensitiveDictionary : IDictionary<string, string>, System.Runtime.Serialization.IDeserializationCallback, ISerializationStateOwner
	{
		/// <summary>
		/// This is the only serialized state; items is NonSerialized, so the entries survive
		/// serialization only through this object.
		/// </summary>
		private SerializationState serializationData;


		// non-serialized object

		[NonSerialized]
		private InsertionOrderedDictionary<string, string> items;

		/// <summary>
		/// Initializes a new instance of the <see cref="CaseInsensitiveDictionary"/> class that is empty.
		/// </summary>
		public CaseInsensitiveDictionary()
		{
			// case-insensitive keys

			items = new InsertionOrderedDictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

			serializationData = new SerializationState(this);
		}


		// ------------------
		// custom serializer
		// ------------------

        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            // Runs after the object graph is deserialized; the constructor does not run then, so
            // items is only rebuilt through the serialization data.
            serializationData = serializationData.RestoreTo(this);
        }

		#region ISerializationStateOwner Members

		SerializationState ISerializationStateOwner.SerializationState
		{
			get { return serializationData; }
		}

		void ISerializationStateOwner.SaveState(SerializationState info)
		{
			// Pairs are written under "k0","v0","k1","v1" and so on, then the total under "count";
			// two entries give k0, v0, k1, v1 and count 2. LoadState reads the same names back, so
			// both methods must change together.
			int count = 0;
			using (var e = items.GetEnumerator())
			{
				while (e.MoveNext())
				{
					KeyValuePair<string, string> data = e.Current;
					info.SetValue("k" + count, data.Key);
					info.SetValue("v" + count, data.Value);

					count++;
				}
			}
			info.SetValue("count", count);
		}

		void ISerializationStateOwner.LoadState(SerializationState info)
		{
			int count = info.GetValue<int>("count");
			// Recreated with the same OrdinalIgnoreCase comparer as the constructor, so restored
			// keys still match case-insensitively.
			items = new InsertionOrderedDictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < count; i++)
			{
				string key = info.GetValue<string>("k" + i);
				string val = info.GetValue<string>("v" + i);
				items.Add(key, val);
			}
		}

		#endregion




        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.this"]/*' />
		public string this[string key]
		{
			get { return items[key]; }
			set { items[key] = value; }
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Keys"]/*' />
		public ICollection<string> Keys
		{
			get { return items.Keys; }
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Values"]/*' />
		public ICollection<string> Values
		{
			get { return items.Values; }
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Count"]/*' />
		public int Count
		{
			get { return items.Count; }
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.IsReadOnly"]/*' />
		public bool IsReadOnly
		{
			// The dictionary is always writable; no path makes it read-only.
			get { return false; }
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Add"]/*' />
        public void Add(string key, string value)
        {
            items.Add(key, value);
        }


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Add"]/*' />
		public void Add(KeyValuePair<string, string> item)
		{
			items.Add(item);
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Clear"]/*' />
		public void Clear()
		{
            items.Clear();
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Contains"]/*' />
		public bool Contains(KeyValuePair<string, string> item)
		{
			return items.Contains(item);
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.ContainsKey"]/*' />
		public bool ContainsKey(string key)
		{
			return items.ContainsKey(key);
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.CopyTo"]/*' />
		public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IEnumerable`1.GetEnumerator"]/*' />
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return items.GetEnumerator();
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Remove"]/*' />
		public bool Remove(string key)
		{
            return items.Remove(key);
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.Remove"]/*' />
		public bool Remove(KeyValuePair<string, string> item)
		{
			return items.Remove(item);
		}


        /// <include file='../../_common/IDictionary.xml' path='doc/member[@for="IDictionary.TryGetValue"]/*' />
		public bool TryGetValue(string key, out string value)
		{
			return items.TryGetValue(key, out value);
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
