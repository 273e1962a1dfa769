using System;
using System.Buffers.Binary;
using System.Numerics;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// Converts Diffie-Hellman parameters to and from CNG blobs. A key blob is a header of magic
	/// number and value length followed by P, G, Y and, in a private blob, X; a parameters blob is
	/// a header of total length, magic number and value length followed by P and G. Each value is
	/// big-endian and padded to the length of P.
	/// </summary>
	internal static class DiffieHellmanBlob
	{
		private const int PublicMagic = 0x42504844;
		private const int PrivateMagic = 0x56504844;
		private const int ParametersMagic = 0x4D504844;

		/// <summary>
		/// A private key blob when includePrivateValue is set, a public key blob when only isPublic
		/// is set, else a parameters blob with P and G alone. A private key given without Y gets
		/// Y computed from X.
		/// </summary>
		public static byte[] ToBlob(DiffieHellmanParameters parameters, bool includePrivateValue, bool isPublic)
		{
			byte[] p = BigEndianNumber.TrimLeadingZeros(parameters.P);
			int length = p.Length;
			if (!isPublic)
			{
				byte[] header = new byte[12];
				BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(header, 0), 12 + 2 * length);
				BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(header, 4), ParametersMagic);
				BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(header, 8), length);
				return Concat(header, length, p, parameters.G);
			}
			byte[] y = parameters.Y;
			if (includePrivateValue && (y == null || y.Length == 0))
				y = BigInteger.ModPow(ToNumber(parameters.G), ToNumber(parameters.X), ToNumber(p)).ToByteArray(true, true);
			byte[] keyHeader = new byte[8];
			BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(keyHeader, 0), includePrivateValue ? PrivateMagic : PublicMagic);
			BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(keyHeader, 4), length);
			return includePrivateValue
				? Concat(keyHeader, length, p, parameters.G, y, parameters.X)
				: Concat(keyHeader, length, p, parameters.G, y);
		}

		/// <summary>
		/// P, G and Y of a public or private key blob.
		/// </summary>
		public static DiffieHellmanParameters ReadParameters(byte[] blob)
		{
			DiffieHellmanParameters parameters = new DiffieHellmanParameters();
			parameters.P = Value(blob, 0);
			parameters.G = Value(blob, 1);
			parameters.Y = Value(blob, 2);
			return parameters;
		}

		/// <summary>
		/// P, G, Y and X of a private key blob.
		/// </summary>
		public static DiffieHellmanParameters ReadPrivateParameters(byte[] blob)
		{
			DiffieHellmanParameters parameters = ReadParameters(blob);
			parameters.X = Value(blob, 3);
			return parameters;
		}

		/// <summary>
		/// The public value Y of a key blob.
		/// </summary>
		public static byte[] ReadPublicValue(byte[] blob)
		{
			return Value(blob, 2);
		}

		private static BigInteger ToNumber(byte[] value)
		{
			return new BigInteger(value, true, true);
		}

		private static byte[] Value(byte[] blob, int index)
		{
			int length = BinaryPrimitives.ReadInt32LittleEndian(MemoryExtensions.AsSpan(blob, 4));
			int offset = 8 + index * length;
			if (length <= 0 || blob.Length - offset < length)
				throw new CryptographicException("Unexpected key blob.");
			return MemoryExtensions.AsSpan(blob, offset, length).ToArray();
		}

		/// <summary>
		/// The header followed by each value right-aligned in a field of the given length.
		/// </summary>
		private static byte[] Concat(byte[] header, int length, params byte[][] values)
		{
			byte[] blob = new byte[header.Length + values.Length * length];
			header.CopyTo(blob, 0);
			for (int i = 0; i < values.Length; i++)
			{
				byte[] value = BigEndianNumber.TrimLeadingZeros(values[i] ?? new byte[0]);
				if (value.Length > length)
					throw new CryptographicException("A Diffie-Hellman value is longer than the prime.");
				value.CopyTo(blob, header.Length + (i + 1) * length - value.Length);
			}
			return blob;
		}
	}
}
