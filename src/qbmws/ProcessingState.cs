/*
 * Idle, Running and Completed as 0 to 2; Idle is the default value.
 */
namespace qbmws
{
	internal enum ProcessingState
	{
		Idle = 0,
		Running = 1,
		Completed = 2,
	}
}
