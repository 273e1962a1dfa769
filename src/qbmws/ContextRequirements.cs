/*
 * Bit mask where None is zero; members are listed out of bit order, and bits 11, 12 and 14 have no
 * names.
 */
using System;
namespace qbmws
{
	[Flags]
	internal enum ContextRequirements
	{
		None = 0x00000000,
		Bit0 = 0x00000001,
		Bit3 = 0x00000008,
		Bit7 = 0x00000080,
		Bit1 = 0x00000002,
		Bit2 = 0x00000004,
		Bit4 = 0x00000010,
		Bit5 = 0x00000020,
		Bit6 = 0x00000040,
		Bit8 = 0x00000100,
		Bit9 = 0x00000200,
		Bit10 = 0x00000400,
		Bit13 = 0x00002000,
		Bit15 = 0x00008000,
	}
}
