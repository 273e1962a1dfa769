using System.Collections.Generic;

namespace MailConverter
{
    /// <summary>
    /// One directory entry of a compound file: the root, a storage holding other entries, or a
    /// stream holding data.
    /// </summary>
    internal class CompoundFileEntry
    {
        internal const byte StorageType = 1;
        internal const byte StreamType = 2;
        internal const byte RootType = 5;

        /// <summary>
        /// Entry name, at most 31 characters.
        /// </summary>
        public readonly string Name;
        public readonly byte Type;
        public readonly List<CompoundFileEntry> Children = new List<CompoundFileEntry>();

        /// <summary>
        /// Content of a stream; null for storages.
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// First sector (or mini sector) of the content, set when a file is laid out.
        /// </summary>
        internal int StartSector;

        public CompoundFileEntry(string name, byte type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Opens the content of a stream entry for reading.
        /// </summary>
        public CompoundFileDataStream OpenStream()
        {
            return new CompoundFileDataStream(Data ?? new byte[0]);
        }

        /// <summary>
        /// The entries of a storage, in directory order.
        /// </summary>
        public CompoundFileEntry[] GetChildren()
        {
            return Children.ToArray();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
