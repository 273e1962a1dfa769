/*
 * Signs and verifies byte arrays under SignatureParameters; Verify gives its result as a bool.
 */
namespace qbmws
{
	internal interface ISignatureProvider
	{
		bool IsSupported(SignatureParameters parameters);
		byte[] Sign(byte[] data, SignatureParameters parameters);
		bool Verify(byte[] data, byte[] signature, SignatureParameters parameters);
	}
}
