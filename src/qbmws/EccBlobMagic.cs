/*
 * Fixed integer tags for elliptic-curve key blobs; None is zero and differs from every other
 * member.
 */
namespace qbmws
{
	internal enum EccBlobMagic
	{
		None = 0,
		EcdsaPrefix = 1162040064,
		EcdhPrefix = 1162038016,
		EcdsaPublicGeneric = 1162036304,
		EcdsaPrivateGeneric = 1162036310,
		EcdhPublicGeneric = 1162038096,
		EcdhPrivateGeneric = 1162038102,
		EcdsaGenericPrefix = 1162036224,
		EcdhShortPrefix = 4539211,
	}
}
