/*
 * Bits that combine; Default sets every bit except Bit4, which gives 0x6F, or 111.
 */
using System;
namespace qbmws
{
	[Flags]
	internal enum ComponentFlags
	{
		Bit0 = 1,
		Bit1 = 2,
		Bit2 = 4,
		Bit3 = 8,
		Bit4 = 0x10,
		Bit5 = 0x20,
		Bit6 = 0x40,
		Default = (Bit0 | Bit1 | Bit2 | Bit3 | Bit5 | Bit6),
	}
}
