/*
 * Declares an abstract list of objects; every member is abstract, so subclasses supply the storage
 * and enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace qbmws
{
	internal abstract class ObjectList
	{
		public abstract int Count { get; }
		public abstract int Add(object item);
		public abstract void RemoveAt(int index);
		public abstract void Clear();
		public abstract object this[int index] { get; set; }
		public abstract IEnumerator<object> GetEnumerator();
	}
}
