/*
 * Reading progress values 0 to 2, starting from the default Initial.
 */
namespace qbmws
{
	internal enum ReadState
	{
		Initial = 0,
		Reading = 1,
		Done = 2,
	}
}
