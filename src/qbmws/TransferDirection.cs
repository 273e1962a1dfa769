/*
 * Unspecified is -1 and zero has no member, so this enum's default value is unnamed.
 */
namespace qbmws
{
	internal enum TransferDirection
	{
		Unspecified = -1,
		Inbound = 1,
		Outbound = 2,
	}
}
