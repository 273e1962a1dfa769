/*
 * Signing is 1 and Encryption is 2; zero, the default, has no member.
 */
namespace qbmws
{
	internal enum KeyPurpose
	{
		Signing = 1,
		Encryption = 2,
	}
}
