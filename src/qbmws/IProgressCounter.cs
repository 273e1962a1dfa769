/*
 * A read-only BytesProcessed total plus an IsEnabled flag that can be set.
 */
namespace qbmws
{
	internal interface IProgressCounter
	{
		long BytesProcessed { get; }
		bool IsEnabled { get; set; }
	}
}
