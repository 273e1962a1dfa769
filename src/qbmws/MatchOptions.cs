/*
 * Three flag bits plus None; combined values range from 0 to 7.
 */
using System;
namespace qbmws
{
	[Flags]
	internal enum MatchOptions
	{
		None = 0x0,
		Bit0 = 0x1,
		Bit1 = 0x2,
		Bit2 = 0x4,
	}
}
