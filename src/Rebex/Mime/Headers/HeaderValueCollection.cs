/*
 * Base for list-valued headers: an untyped ArrayList restricted at run time to one item type given
 * by the subclass. Add and the indexer setter reject null and items of other types. Clone makes a
 * shallow copy with its own list, so adding to the copy leaves the original alone while the items
 * themselves are shared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using qbmws;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// A header value made of a list of items of one type, such as addresses or message IDs.
	/// </summary>
	[Serializable]
	internal abstract class HeaderValueCollection : ObjectList, IHeader, IEnumerable
	{
		private readonly Type itemType;
		private ArrayList items = new ArrayList();

		protected HeaderValueCollection(Type itemType)
		{
			this.itemType = itemType;
		}

		/// <summary>
		/// Adds an item of the collection's type and returns its index.
		/// </summary>
		protected int AddItem(object item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (!itemType.IsInstanceOfType(item))
				throw new ArgumentException(MimeErrorMessages.InvalidItemType, "item");
			// Returns the new item's index, as ArrayList.Add does.
			return items.Add(item);
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override int Add(object item)
		{
			return AddItem(item);
		}

		public override void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public override void Clear()
		{
			items.Clear();
		}

		public override object this[int index]
		{
			get { return items[index]; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (!itemType.IsInstanceOfType(value))
					throw new ArgumentException(MimeErrorMessages.InvalidItemType, "value");
				items[index] = value;
			}
		}

		public override IEnumerator<object> GetEnumerator()
		{
			foreach (object item in items)
				yield return item;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		protected void CopyTo(Array array, int index)
		{
			items.CopyTo(array, index);
		}

		public abstract void Encode(TextWriter writer);

		public IHeader Clone()
		{
			// MemberwiseClone would share the items list, so a new ArrayList is made; the items in
			// it are the same objects.
			HeaderValueCollection copy = (HeaderValueCollection)MemberwiseClone();
			copy.items = new ArrayList(items);
			return copy;
		}
	}
}
