/*
 * Extension methods on ArraySegment that copy a segment into a new array, build narrower segments
 * over the same backing array, and feed a segment to a callback in fixed-size pieces. Both
 * chunking loops rely on Slice for the offset arithmetic.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace qbmws
{
	internal static class ArraySegmentExtensions
	{
		public static T[] ToArray<T>(this ArraySegment<T> segment)
		{
			if (segment.Array == null)
			{
				throw new InvalidOperationException("Array is null.");
			}
			T[] array = new T[segment.Count];
			Array.Copy(segment.Array, segment.Offset, array, 0, array.Length);
			return array;
		}
		public static ArraySegment<T> Truncate<T>(this ArraySegment<T> segment, int count)
		{
			return new ArraySegment<T>(segment.Array, segment.Offset, count);
		}
		/// <summary>
		/// start is relative to the segment, so the new offset is Offset + start and the count
		/// shrinks by the same amount.
		/// </summary>
		public static ArraySegment<T> SliceFrom<T>(this ArraySegment<T> segment, int start)
		{
			return new ArraySegment<T>(segment.Array, segment.Offset + start, segment.Count - start);
		}
		public static ArraySegment<T> Slice<T>(this ArraySegment<T> segment, int start, int count)
		{
			return new ArraySegment<T>(segment.Array, segment.Offset + start, count);
		}
		/// <summary>
		/// Chunks are taken in order and only the last may be shorter: Count 10 with chunkSize 4
		/// calls action with 4, 4 and 2 elements. An empty segment makes no call.
		/// </summary>
		public static void ForEachChunk<T>(this ArraySegment<T> segment, Action<ArraySegment<T>> action, int chunkSize)
		{
			int offset = 0;
			int remaining = segment.Count;
			while (remaining > 0)
			{
				int count = Math.Min(remaining, chunkSize);
				action(segment.Slice(offset, count));
				offset += count;
				remaining -= count;
			}
		}
		/// <summary>
		/// Each chunk's task is awaited before the next slice is made, so the calls never overlap;
		/// state is passed unchanged to every call.
		/// </summary>
		public static async Task ForEachChunkAsync<T>(this ArraySegment<T> segment, Func<ArraySegment<T>, object, Task> action, object state, int chunkSize)
		{
			int offset = 0;
			int remaining = segment.Count;
			while (remaining > 0)
			{
				int count = Math.Min(remaining, chunkSize);
				await action(segment.Slice(offset, count), state).ConfigureAwait(false);
				offset += count;
				remaining -= count;
			}
		}
	}
}
