namespace qbmws
{
	internal interface ISignatureProvider
	{
		bool IsSupported(bgbqq parameters);
		byte[] Sign(byte[] data, bgbqq parameters);
		bool Verify(byte[] data, byte[] signature, bgbqq parameters);
	}
}
