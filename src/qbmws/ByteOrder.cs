/*
 * Picks big- or little-endian layout; BigEndian is zero and so the default.
 */
namespace qbmws
{
	internal enum ByteOrder
	{
		BigEndian = 0,
		LittleEndian = 1,
	}
}
