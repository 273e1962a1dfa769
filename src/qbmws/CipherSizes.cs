/*
 * Nonces may be at most 15, one less than the BlockLength of 16.
 */
namespace qbmws
{
	internal static class CipherSizes
	{
		internal const int MaxNonceLength = 15;
		internal const int BlockLength = 16;
	}
}
