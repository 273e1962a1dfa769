/*
 * Algorithm names written with an uppercase "ML"; they are plain names, unlike the dotted
 * identifiers in Oids.
 */
namespace qbmws
{
	internal static class MlKemNames
	{
		public const string MlKem512 = "MLKem512";
		public const string MlKem768 = "MLKem768";
		public const string MlKem1024 = "MLKem1024";
	}
}
