/*
 * Channel that also reports through IsSecure whether it is secure.
 */
namespace qbmws
{
	internal interface ISecureChannel : IChannel
	{
		bool IsSecure { get; }
	}
}
