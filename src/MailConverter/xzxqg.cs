using System.IO;

namespace MailConverter
{
    /// <summary>
    /// Read-only view of one block of compound-file data: the file header or an entry's content.
    /// </summary>
    internal class xzxqg : MemoryStream
    {
        public xzxqg(byte[] data) : base(data, false)
        {
        }
    }
}
