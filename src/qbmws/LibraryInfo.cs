using System.Runtime.Versioning;

namespace qbmws
{
    internal static class LibraryInfo
    {
        public static jmlce Create()
        {
            // Keep the build number 9673 in step with the version string.
            return new jmlce(odnse.cuwvc, "Mail", 9673, "8.0.9673", "."+"NET Framework 4.0-4.8", xcqzz.pothz);
        }
    }
}
