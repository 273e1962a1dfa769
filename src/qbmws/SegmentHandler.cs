using System;
namespace qbmws
{
	internal delegate int SegmentHandler<T0>(ArraySegment<T0> segment);
}
