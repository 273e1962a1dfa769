/*
 * Returns fixed identity values that describe this library build.
 */
namespace qbmws
{
	internal static class BuildInfo
	{
		public static BuildIdentity Create()
		{
			return new BuildIdentity(LibraryPart.Common, "Common", 9673, "8.0.9673", ".NET Framework 4.0-4.8", BuildKind.pothz);
		}
	}
}
