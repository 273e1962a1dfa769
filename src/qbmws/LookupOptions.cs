/*
 * Flag bits 1 to 8 with None as zero; values combine with OR.
 */
using System;
namespace qbmws
{
	[Flags]
	internal enum LookupOptions
	{
		None = 0,
		Bit0 = 1,
		Bit1 = 2,
		Bit2 = 4,
		Bit3 = 8,
	}
}
