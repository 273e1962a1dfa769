/*
 * A BinaryWriter that writes into a ByteQueueStream; Length reports how many bytes that stream
 * currently holds.
 */
using System.IO;

namespace qbmws
{
    internal class LittleEndianWriter : BinaryWriter
    {
        public LittleEndianWriter() : base(new ByteQueueStream())
        {
        }

        public long Length
        {
            get
            {
                return this.BaseStream.Length;
            }
        }
    }
}
