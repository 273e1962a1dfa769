/*
 * Converts PublicKeyInfo to bytes and back.
 */
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
	internal interface IPublicKeyCodec
	{
		PublicKeyInfo Decode(byte[] data);
		byte[] Encode(PublicKeyInfo info);
	}
}
