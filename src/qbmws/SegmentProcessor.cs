using System;
namespace qbmws
{
	/// <summary>
	/// The int return value is supplied by the implementation for each segment. It has the same
	/// shape as SegmentHandler.
	/// </summary>
	internal delegate int SegmentProcessor<T>(ArraySegment<T> segment);
}
