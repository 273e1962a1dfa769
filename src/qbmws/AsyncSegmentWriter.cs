/*
 * Same shape as AsyncSegmentReader: it takes an ArraySegment and completes with an int.
 */
using System;
using System.Threading.Tasks;
namespace qbmws
{
	internal delegate Task<int> AsyncSegmentWriter<T>(ArraySegment<T> segment);
}
