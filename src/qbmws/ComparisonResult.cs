/*
 * Values are -1, 0 and 1; a raw CompareTo result such as 5 has no named member.
 */
namespace qbmws
{
	internal enum ComparisonResult
	{
		Less = -1,
		Equal = 0,
		Greater = 1,
	}
}
