using System.Collections.Generic;

namespace qbmws
{
	/// <summary>
	/// Typed views over untyped lists.
	/// </summary>
	internal static class ObjectListHelper
	{
		/// <summary>
		/// Enumerates the items of the list as T.
		/// </summary>
		public static IEnumerable<T> Cast<T>(ObjectList list)
		{
			foreach (object item in list)
				yield return (T)item;
		}
	}
}
