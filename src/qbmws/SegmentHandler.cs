/*
 * A delegate that takes an ArraySegment of T and returns an int.
 */
using System;
namespace qbmws
{
	internal delegate int SegmentHandler<T>(ArraySegment<T> segment);
}
