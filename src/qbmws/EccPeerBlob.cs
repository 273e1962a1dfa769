using System;
using System.Buffers.Binary;
using System.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// Builds the CNG public key blob of a key agreement peer on an elliptic curve: a header of
	/// magic number and coordinate length, then X and Y.
	/// </summary>
	internal static class EccPeerBlob
	{
		private const int PublicP256Magic = 0x314B4345;
		private const int PublicP384Magic = 0x334B4345;
		private const int PublicP521Magic = 0x354B4345;
		private const int PublicGenericMagic = 0x504B4345;

		/// <summary>
		/// The blob family a peer's public key is written in, for the family of an agreement key;
		/// only the elliptic-curve key agreement families have one.
		/// </summary>
		public static KeyBlobFamily GetPeerFamily(KeyBlobFamily family)
		{
			if (family != KeyBlobFamily.KeyAgreement && family != KeyBlobFamily.NamedCurveKeyAgreement)
				throw new NotSupportedException("Not an elliptic-curve key agreement algorithm.");
			return family;
		}

		/// <summary>
		/// The blob of a peer's public key: an uncompressed point (0x04, X, Y), or with swapEndian
		/// a little-endian X alone as on Curve25519, whose blob carries X big-endian and Y zero.
		/// </summary>
		public static byte[] Build(byte[] publicKey, KeyBlobFamily family, int coordinateLength, bool swapEndian)
		{
			byte[] blob = new byte[8 + 2 * coordinateLength];
			int magic;
			if (family == KeyBlobFamily.NamedCurveKeyAgreement)
				magic = PublicGenericMagic;
			else if (coordinateLength == 32)
				magic = PublicP256Magic;
			else if (coordinateLength == 48)
				magic = PublicP384Magic;
			else
				magic = PublicP521Magic;
			BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(blob, 0), magic);
			BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(blob, 4), coordinateLength);
			if (swapEndian)
			{
				if (publicKey.Length != coordinateLength)
					throw new CryptographicException("Invalid public key length.");
				publicKey.CopyTo(blob, 8);
				Array.Reverse(blob, 8, coordinateLength);
			}
			else
			{
				if (publicKey.Length != 1 + 2 * coordinateLength || publicKey[0] != 4)
					throw new CryptographicException("Invalid public key.");
				Array.Copy(publicKey, 1, blob, 8, 2 * coordinateLength);
			}
			return blob;
		}
	}
}
