/*
 * How the IV is treated: left unchanged, taken from ciphertext, or derived.
 */
namespace qbmws
{
	internal enum IvHandling
	{
		Unchanged = 0,

		FromCiphertext = 1,

		Derived = 2,
	}
}
