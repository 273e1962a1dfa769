using System.IO;

namespace qbmws
{
    internal static class StreamHelper
    {
        /// <summary>
        /// The file name of a stream opened on a file, or null for any other stream.
        /// </summary>
        internal static string GetFileName(Stream stream)
        {
            FileStream file = stream as FileStream;
            return file == null ? null : Path.GetFileName(file.Name);
        }
    }
}
