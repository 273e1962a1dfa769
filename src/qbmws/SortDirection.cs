/*
 * No ordering, ascending or descending; None is the zero default.
 */
namespace qbmws
{
	internal enum SortDirection
	{
		None = 0,
		Ascending = 1,
		Descending = 2,
	}
}
