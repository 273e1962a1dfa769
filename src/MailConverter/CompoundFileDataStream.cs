using System.IO;

namespace MailConverter
{
    /// <summary>
    /// Read-only view of one block of compound-file data: the file header or an entry's content.
    /// </summary>
    internal class CompoundFileDataStream : MemoryStream
    {
        public CompoundFileDataStream(byte[] data) : base(data, false)
        {
        }
    }
}
