/*
 * Encrypts and decrypts byte arrays under EncryptionParameters, with IsSupported to check those
 * parameters.
 */
namespace qbmws
{
	internal interface IEncryptionProvider
	{
		bool IsSupported(EncryptionParameters parameters);
		byte[] Encrypt(byte[] data, EncryptionParameters parameters);
		byte[] Decrypt(byte[] data, EncryptionParameters parameters);
	}
}
