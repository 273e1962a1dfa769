/*
 * Delegate for an asynchronous read over an ArraySegment that completes with an int.
 */
using System;
using System.Threading.Tasks;
namespace qbmws
{
	internal delegate Task<int> AsyncSegmentReader<T>(ArraySegment<T> segment);
}
