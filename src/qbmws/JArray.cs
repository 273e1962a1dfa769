using System;
using System.Collections.Generic;
using MailConverter;

namespace qbmws
{
	/// <summary>
	/// A JSON array.
	/// </summary>
	internal class JArray : JToken
	{
		private readonly JToken[] items;

		public JArray(JToken[] items, long startPosition = UndefinedPosition, long endPosition = UndefinedPosition)
			: base(JTokenType.Array, startPosition, endPosition)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			this.items = items;
		}

		/// <summary>
		/// Number of items.
		/// </summary>
		public int Count
		{
			get { return items.Length; }
		}

		/// <summary>
		/// True when the array has no items.
		/// </summary>
		public bool IsEmpty
		{
			get { return items.Length == 0; }
		}

		public JToken this[int index]
		{
			get { return items[index]; }
		}

		public override IEnumerator<JToken> GetEnumerator()
		{
			return ((IEnumerable<JToken>)items).GetEnumerator();
		}
	}
}
