/*
 * Returns a fixed build identity naming the mail part, its version and framework.
 */
using System.Runtime.Versioning;

namespace qbmws
{
    internal static class LibraryInfo
    {
        public static BuildIdentity Create()
        {
            return new BuildIdentity(LibraryPart.Mail, "Mail", 9673, "8.0.9673", "."+"NET Framework 4.0-4.8", BuildKind.pothz);
        }
    }
}
