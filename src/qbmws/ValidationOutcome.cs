/*
 * Unknown is zero and the default; Valid and Invalid are 1 and 2.
 */
namespace qbmws
{
	internal enum ValidationOutcome
	{
		Unknown = 0,
		Valid = 1,
		Invalid = 2,
	}
}
