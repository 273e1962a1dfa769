using System;
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;

namespace qbmws
{
	/// <summary>
	/// Builds and reads the CNG key blobs of the ML algorithms: a header of magic number,
	/// parameter set length and key length, the parameter set name as null-terminated UTF-16, then
	/// the key.
	/// </summary>
	internal static class MlKeyBlob
	{
		private const int HeaderLength = 12;

		public static byte[] Build(int magic, string parameterSet, byte[] key)
		{
			byte[] name = Encoding.Unicode.GetBytes(parameterSet + "\0");
			byte[] blob = new byte[HeaderLength + name.Length + key.Length];
			BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(blob, 0), magic);
			BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(blob, 4), name.Length);
			BinaryPrimitives.WriteInt32LittleEndian(MemoryExtensions.AsSpan(blob, 8), key.Length);
			name.CopyTo(blob, HeaderLength);
			key.CopyTo(blob, HeaderLength + name.Length);
			return blob;
		}

		/// <summary>
		/// The key of a blob; throws when the blob has another magic number or parameter set, or
		/// is shorter than its header says.
		/// </summary>
		public static byte[] ReadKey(int magic, string parameterSet, byte[] blob)
		{
			byte[] name = Encoding.Unicode.GetBytes(parameterSet + "\0");
			if (blob.Length < HeaderLength
				|| BinaryPrimitives.ReadInt32LittleEndian(MemoryExtensions.AsSpan(blob, 0)) != magic
				|| BinaryPrimitives.ReadInt32LittleEndian(MemoryExtensions.AsSpan(blob, 4)) != name.Length)
				throw new CryptographicException("Unexpected key blob.");
			int keyLength = BinaryPrimitives.ReadInt32LittleEndian(MemoryExtensions.AsSpan(blob, 8));
			if (keyLength < 0 || blob.Length - HeaderLength - name.Length < keyLength
				|| !MemoryExtensions.AsSpan(blob, HeaderLength, name.Length).SequenceEqual(name))
				throw new CryptographicException("Unexpected key blob.");
			return MemoryExtensions.AsSpan(blob, HeaderLength + name.Length, keyLength).ToArray();
		}
	}
}
