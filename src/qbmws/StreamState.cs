/*
 * Open, Closing and Closed as 0 to 2; a field that was never set reads Open.
 */
namespace qbmws
{
	internal enum StreamState
	{
		Open = 0,
		Closing = 1,
		Closed = 2,
	}
}
