namespace qbmws
{
	internal interface IEncryptionProvider
	{
		bool IsSupported(sqqck parameters);
		byte[] Encrypt(byte[] data, sqqck parameters);
		byte[] Decrypt(byte[] data, sqqck parameters);
	}
}
