/*
 * Encrypts or decrypts one block between arrays at given offsets; BlockSize gives the block
 * length.
 */
namespace qbmws
{
	internal interface IBlockCipher
	{
		int BlockSize { get; }
		void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
		void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
	}
}
