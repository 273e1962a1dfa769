/*
 * Read and Write bits; ReadWrite is both, with value 3, and there is no zero member.
 */
using System;
namespace qbmws
{
	[Flags]
	internal enum QualityOfProtection
	{
		Read = 1,
		Write = 2,
		ReadWrite = Read | Write,
	}
}
