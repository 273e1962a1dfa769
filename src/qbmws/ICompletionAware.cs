/*
 * Exposes only whether the implementing object has completed.
 */
namespace qbmws
{
	internal interface ICompletionAware
	{
		bool IsCompleted { get; }
	}
}
