using System.Numerics;
using System.Security.Cryptography;

namespace qbmws
{
	internal static class DiffieHellmanValidation
	{
		/// <summary>
		/// Checks a peer's Diffie-Hellman public value against the group prime: it must lie
		/// strictly between 1 and prime - 1, which rules out the values that would give a trivial
		/// shared secret.
		/// </summary>
		public static void CheckPublicValue(BigInteger value, BigInteger? prime)
		{
			if (prime == null)
				throw new CryptographicException("The key has no group.");
			if (value <= BigInteger.One || value >= prime.Value - BigInteger.One)
				throw new CryptographicException("Invalid Diffie-Hellman public value.");
		}
	}
}
