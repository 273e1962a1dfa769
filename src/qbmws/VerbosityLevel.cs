/*
 * Detail levels whose values rise from Off (0) to Verbose (4).
 */
namespace qbmws
{
	internal enum VerbosityLevel
	{
		Off = 0,
		Error = 1,
		Info = 2,
		Debug = 3,
		Verbose = 4,
	}
}
