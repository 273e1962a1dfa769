/*
 * Holds a cipher name with its key, IV and tag arrays; copying the struct copies the array
 * references, not the bytes.
 */
namespace qbmws
{
	internal struct CipherMaterial
	{
		public string Name;
		public byte[] Key;
		public byte[] Iv;
		public byte[] Tag;
	}
}
