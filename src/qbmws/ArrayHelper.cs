/*
 * Static helpers over plain arrays: Array.Resize, wrapping all or part of an array as an
 * ArraySlice under several method names, and finding where any of several values occurs.
 * IndexOfAny checks the array for null and delegates to IndexOfAnyInRange over the whole length,
 * which holds the argument checks and the search loop.
 */
using System;
using System.Runtime.CompilerServices;
namespace qbmws
{
	internal static class ArrayHelper
	{
		/// <summary>
		/// Array.Resize puts a new array of newSize, with the elements copied over, in place of the
		/// caller's reference, which is why array is passed by ref.
		/// </summary>
		public static void Resize<T>(ref T[] array, int newSize)
		{
			Array.Resize<T>(ref array, newSize);
		}
		/// <summary>
		/// All AsSegment, AsMemory and AsSpan overloads build the same ArraySlice over the given array;
		/// bounds are left to the ArraySlice constructor.
		/// </summary>
		public static ArraySlice<T> AsSegment<T>(this T[] array, int start)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			return new ArraySlice<T>(array, start);
		}
		public static ArraySlice<T> AsSegment<T>(this T[] array)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			return new ArraySlice<T>(array);
		}
		public static ArraySlice<T> AsSegment<T>(this T[] array, int start, int length)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			return new ArraySlice<T>(array, start, length);
		}
		public static ArraySlice<T> AsMemory<T>(this T[] array)
		{
			return ArrayHelper.AsSegment<T>(array);
		}
		public static ArraySlice<T> AsMemory<T>(this T[] array, int start)
		{
			return ArrayHelper.AsSegment<T>(array, start);
		}
		public static ArraySlice<T> AsMemory<T>(this T[] array, int start, int length)
		{
			return ArrayHelper.AsSegment<T>(array, start, length);
		}
		public static ArraySlice<T> AsSpan<T>(this T[] array)
		{
			return ArrayHelper.AsSegment<T>(array);
		}
		public static ArraySlice<T> AsSpan<T>(this T[] array, int start)
		{
			return ArrayHelper.AsSegment<T>(array, start);
		}
		public static ArraySlice<T> AsSpan<T>(this T[] array, int start, int length)
		{
			return ArrayHelper.AsSegment<T>(array, start, length);
		}
		public static int IndexOfAny<T>(this T[] array, params T[] values)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			return ArrayHelper.IndexOfAnyInRange<T>(array, 0, array.Length, values);
		}
		/// <summary>
		/// Values are tried in the order given, and the first one found anywhere in the range wins,
		/// so the result is not always the smallest matching index: for array {5, 7} and values (7,
		/// 5) it returns 1, the index of 7. Returns -1 when none occurs; null or empty values throw
		/// before any search.
		/// </summary>
		public static int IndexOfAnyInRange<T>(this T[] array, int startIndex, int count, params T[] values)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			if (values.Length == 0)
			{
				throw new ArgumentException("At least one argument is required.", "values");
			}
			foreach (T t in values)
			{
				int index = Array.IndexOf<T>(array, t, startIndex, count);
				if (index >= 0)
				{
					return index;
				}
			}
			return -1;
		}
	}
}
