/*
 * Collects storages and streams in a path table and in child lists, then writes them as one
 * [MS-CFB] compound file in a single Commit call. Commit numbers the directory breadth-first and
 * gives each storage's sorted children a balanced red-black tree. It packs short streams into the
 * mini stream and allocates every sector chain in the shared fat list before any data is written,
 * so all chain links and table positions are fixed first. It then writes the chains, the FAT and
 * DIFAT sectors, and last the 512-byte header at the starting position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MailConverter;

namespace qbmws
{
    /// <summary>
    /// Writes a compound file [MS-CFB], version 3 with 512-byte sectors, to a seekable stream from
    /// its current position. Storages and streams are added by path; Commit lays them out: streams
    /// below 4096 bytes in the mini stream, the others, the mini stream, the mini FAT and the
    /// directory in regular sectors, the FAT and DIFAT sectors among them as AddFatEntry places them.
    /// </summary>
    internal class CompoundFileWriter : CompoundFileArchive
    {
        /// <summary>
        /// Streams of 4096 bytes or more get regular sectors and shorter ones go to the mini
        /// stream; the value is also written into the header.
        /// </summary>
        private const int MiniStreamCutoff = 4096;
        /// <summary>
        /// Written as the left, right or child link of a directory entry that has none.
        /// </summary>
        private const int NoStream = -1;

        private readonly Stream stream;
        private readonly long baseOffset;
        /// <summary>
        /// Keyed by normalized path, ignoring case, so adding the same path twice in any case makes
        /// Dictionary.Add throw.
        /// </summary>
        private readonly Dictionary<string, CompoundFileEntry> entries = new Dictionary<string, CompoundFileEntry>(StringComparer.OrdinalIgnoreCase);
        private readonly CompoundFileEntry root = new CompoundFileEntry("Root Entry", CompoundFileEntry.RootType);
        /// <summary>
        /// One entry per regular sector, holding the next sector of its chain; its Count is also
        /// the number AllocateChain takes for the next sector.
        /// </summary>
        private readonly List<int> fat = new List<int>();
        private readonly List<int> miniFat = new List<int>();
        /// <summary>
        /// The FAT sector numbers in order: the first 109 go into the header, and the rest go into
        /// DIFAT sectors.
        /// </summary>
        private readonly List<int> difat = new List<int>();
        /// <summary>
        /// Set by Commit to the 512-byte header it wrote; null before that.
        /// </summary>
        private CompoundFileDataStream header;

        public CompoundFileWriter(Stream fileStream, bool leaveOpen) : base(fileStream, leaveOpen)
        {
            stream = fileStream;
            baseOffset = fileStream.Position;
            // Written as the header's first DIFAT sector; while it stays negative, as EndOfChain
            // is as an int under [MS-CFB], WriteTables finds no DIFAT sectors.
            FirstDifatSectorIndex = EndOfChain;
        }

        internal override Stream BaseStream { get { return stream; } }
        internal override CompoundFileDataStream Header { get { return header; } }
        internal override Dictionary<string, CompoundFileEntry> Entries { get { return entries; } }
        internal override CompoundFileEntry RootEntry { get { return root; } }
        internal override List<int> Fat { get { return fat; } }
        internal override List<int> MiniFat { get { return miniFat; } }
        internal override List<int> Difat { get { return difat; } }
        internal override long BaseOffset { get { return baseOffset; } }
        internal override int HeaderSize { get { return 512; } }
        internal override int FatEntriesPerSector { get { return 128; } }
        internal override int SectorShift { get { return 9; } }
        internal override int SectorSize { get { return 512; } }
        internal override int MiniSectorShift { get { return 6; } }
        internal override int MiniSectorSize { get { return 64; } }
        internal override int FirstDifatSectorIndex { get; set; }

        /// <summary>
        /// Adds a storage; its parent storage must exist already.
        /// </summary>
        public CompoundFileEntry AddStorage(string path)
        {
            return Add(path, CompoundFileEntry.StorageType);
        }

        public CompoundFileEntry AddStream(string path, byte[] data)
        {
            CompoundFileEntry entry = Add(path, CompoundFileEntry.StreamType);
            entry.Data = data;
            return entry;
        }

        private CompoundFileEntry Add(string path, byte type)
        {
            path = NormalizePath(path);
            CompoundFileEntry parent = GetEntry(GetParentPath(path), true);
            CompoundFileEntry entry = new CompoundFileEntry(GetFileName(path), type);
            // Dictionary.Add throws on a duplicate path before the entry joins its parent's
            // children, so a duplicate leaves the tree unchanged.
            entries.Add(path, entry);
            parent.Children.Add(entry);
            return entry;
        }

        /// <summary>
        /// Lays out and writes the whole file.
        /// </summary>
        public void Commit()
        {
            List<DirectoryNode> directory = new List<DirectoryNode>();
            Dictionary<CompoundFileEntry, DirectoryNode> firstChild = new Dictionary<CompoundFileEntry, DirectoryNode>();
            HashSet<DirectoryNode> red = new HashSet<DirectoryNode>();
            // The root takes directory index 0. The loop reads the list while BuildTree appends to
            // it, so storages are visited breadth-first and each sibling group gets consecutive
            // indices.
            directory.Add(new DirectoryNode(root, 0));
            for (int i = 0; i < directory.Count; i++)
            {
                CompoundFileEntry entry = directory[i].Entry;
                if (entry.Type == CompoundFileEntry.StreamType)
                    continue;
                List<CompoundFileEntry> children = new List<CompoundFileEntry>(entry.Children);
                // Siblings are ordered by EntryNameComparer so the tree's in-order walk matches
                // that order.
                children.Sort(EntryNameComparer.Default);
                // An empty storage stores null here, which WriteDirectory writes as NoStream.
                firstChild[entry] = BuildTree(children, 0, children.Count - 1, null, 0, directory, red);
            }

            MemoryStream mini = new MemoryStream();
            foreach (DirectoryNode node in directory)
            {
                CompoundFileEntry entry = node.Entry;
                if (entry.Type != CompoundFileEntry.StreamType)
                    continue;
                // A 5000-byte stream gets a chain of 10 regular sectors, while a 4095-byte stream
                // goes to the mini stream.
                if (entry.Data.Length >= MiniStreamCutoff)
                {
                    entry.StartSector = AllocateChain(entry.Data.Length);
                }
                else
                {
                    // An empty stream takes no mini sector and starts at EndOfChain. Otherwise
                    // each 64-byte piece gets a mini FAT entry linked to the next one appended:
                    // 100 bytes with 3 entries already present start at 3, with entry 3 linking to
                    // 4 and entry 4 ending the chain.
                    entry.StartSector = entry.Data.Length == 0 ? EndOfChain : miniFat.Count;
                    for (int offset = 0; offset < entry.Data.Length; offset += MiniSectorSize)
                        AddMiniFatEntry(offset + MiniSectorSize < entry.Data.Length ? miniFat.Count + 1 : EndOfChain);
                    mini.Write(entry.Data, 0, entry.Data.Length);
                    // Pads the mini stream to whole mini sectors, 320 bytes in that example, so
                    // the next stream starts at mini sector miniFat.Count.
                    mini.SetLength((long)miniFat.Count << MiniSectorShift);
                    mini.Position = mini.Length;
                }
            }
            root.Data = mini.ToArray();
            // The root's chain holds the mini stream; an empty mini stream gets EndOfChain and
            // size 0.
            root.StartSector = AllocateChain(root.Data.Length);
            byte[] miniFatData = ToBytes(miniFat, FatEntriesPerSector);
            // With no mini FAT entries the data is empty and the start is EndOfChain.
            int miniFatStart = AllocateChain(miniFatData.Length);
            byte[] directoryData = WriteDirectory(directory, firstChild, red);
            // Every chain is allocated before any is written, because WriteChain follows fat links
            // and the FAT must already hold all of them.
            int directoryStart = AllocateChain(directoryData.Length);

            foreach (DirectoryNode node in directory)
            {
                if (node.Entry.Type == CompoundFileEntry.StreamType && node.Entry.Data.Length >= MiniStreamCutoff)
                    WriteChain(node.Entry.StartSector, node.Entry.Data);
            }
            WriteChain(root.StartSector, root.Data);
            WriteChain(miniFatStart, miniFatData);
            WriteChain(directoryStart, directoryData);
            // The tables go last because the FAT must be complete; the return value is the DIFAT
            // sector count for the header.
            int difatSectorCount = WriteTables();

            MemoryStream h = new MemoryStream(512);
            BinaryWriter w = new BinaryWriter(h);
            w.Write(Signature);
            // CLSID, all zeros.
            w.Write(new byte[16]);
            // Minor version 0x3E, major version 3 and byte order mark 0xFFFE, then the sector and
            // mini sector shifts (9 and 6).
            w.Write((ushort)0x3E);
            w.Write((ushort)3);
            w.Write((ushort)0xFFFE);
            w.Write((ushort)SectorShift);
            w.Write((ushort)MiniSectorShift);
            // Six reserved bytes plus the directory sector count, which stays 0 in version 3.
            w.Write(new byte[10]);
            // Number of FAT sectors, one per Difat entry.
            w.Write(difat.Count);
            w.Write(directoryStart);
            // Transaction signature, unused.
            w.Write(0);
            w.Write(MiniStreamCutoff);
            w.Write(miniFatStart);
            // Mini FAT sector count: miniFatData is already whole sectors, so this is its length
            // divided by 512, or 0 when it is empty.
            w.Write((miniFatData.Length + SectorSize - 1) / SectorSize);
            w.Write(FirstDifatSectorIndex);
            w.Write(difatSectorCount);
            // The header's 109 DIFAT slots hold the first FAT sector numbers, with FreeSector
            // after them; together with the 76 bytes before, the header totals 512 bytes.
            for (int i = 0; i < 109; i++)
                w.Write(i < difat.Count ? difat[i] : FreeSector);
            header = new CompoundFileDataStream(h.ToArray());
            stream.Position = baseOffset;
            header.CopyTo(stream);
            // Leaves the stream at the offset of sector fat.Count, the sector after the last one
            // allocated.
            stream.Position = GetSectorOffset(fat.Count);
            stream.Flush();
        }

        /// <summary>
        /// Builds a balanced tree of the sorted siblings from lo to hi. Nodes on the deepest level
        /// of a tree that is not full are red, the rest black, which keeps the red-black rules.
        /// </summary>
        private static DirectoryNode BuildTree(List<CompoundFileEntry> siblings, int lo, int hi, DirectoryNode parent, int depth, List<DirectoryNode> directory, HashSet<DirectoryNode> red)
        {
            if (lo > hi)
                return null;
            int mid = (lo + hi) / 2;
            // Nodes are appended in preorder, so a node's index is below the indices of its
            // children.
            DirectoryNode node = new DirectoryNode(siblings[mid], directory.Count);
            directory.Add(node);
            node.Parent = parent;
            int n = siblings.Count;
            // (n + 1) & n is 0 only when n is 2^k − 1, a full tree with no red nodes. Otherwise a
            // node at depth d with 2^(d+1) > n is on the deepest level. With n = 4 the root is
            // sibling 1, siblings 0 and 2 are at depth 1, and sibling 3 is at depth 2 and is the
            // only red node.
            if (((n + 1) & n) != 0 && (2 << depth) > n)
                red.Add(node);
            node.Left = BuildTree(siblings, lo, mid - 1, node, depth + 1, directory, red);
            node.Right = BuildTree(siblings, mid + 1, hi, node, depth + 1, directory, red);
            return node;
        }

        private static byte[] WriteDirectory(List<DirectoryNode> directory, Dictionary<CompoundFileEntry, DirectoryNode> firstChild, HashSet<DirectoryNode> red)
        {
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            // Rounds up to four 128-byte entries per 512-byte sector: 5 nodes give 8 entries, and
            // the 3 padding entries are empty.
            int count = (directory.Count + 3) / 4 * 4;
            for (int i = 0; i < count; i++)
            {
                DirectoryNode node = i < directory.Count ? directory[i] : null;
                CompoundFileEntry entry = node == null ? null : node.Entry;
                byte[] name = new byte[64];
                int nameLength = 0;
                if (entry != null)
                    nameLength = Encoding.Unicode.GetBytes(entry.Name, 0, Math.Min(entry.Name.Length, 31), name, 0) + 2;
                w.Write(name);
                w.Write((ushort)nameLength);
                w.Write(entry == null ? (byte)0 : entry.Type);
                // 0 is red and 1 is black; padding entries are not in the set and come out black.
                w.Write((byte)(red.Contains(node) ? 0 : 1));
                w.Write(node == null || node.Left == null ? NoStream : node.Left.Index);
                w.Write(node == null || node.Right == null ? NoStream : node.Right.Index);
                DirectoryNode child;
                w.Write(entry != null && firstChild.TryGetValue(entry, out child) && child != null ? child.Index : NoStream);
                // CLSID, state bits and the two timestamps, all zero.
                w.Write(new byte[36]);
                // Storages write 0, and the root writes the start of the mini stream.
                w.Write(entry == null || entry.Type == CompoundFileEntry.StorageType ? 0 : entry.StartSector);
                // For the root this is the mini stream's length, padded to whole mini sectors.
                w.Write(entry == null || entry.Data == null ? 0L : entry.Data.Length);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Takes sectors for a chain of the given length, linking each to the next free one and
        /// stepping over the FAT and DIFAT sectors that AddFatEntry places between them.
        /// </summary>
        private int AllocateChain(int length)
        {
            // A zero length takes no sector and returns EndOfChain.
            int first = EndOfChain, previous = -1;
            for (int offset = 0; offset < length; offset += SectorSize)
            {
                int sector = fat.Count;
                if (previous < 0)
                    first = sector;
                else
                    fat[previous] = sector;
                AddFatEntry(EndOfChain);
                previous = sector;
            }
            return first;
        }

        private void WriteChain(int sector, byte[] data)
        {
            for (int offset = 0; offset < data.Length; offset += SectorSize)
            {
                WriteSector(sector, data, offset);
                // Follows the links AllocateChain set, so data must have the length the chain was
                // allocated for.
                sector = fat[sector];
            }
        }

        private void WriteSector(int sector, byte[] data, int offset)
        {
            stream.Position = GetSectorOffset(sector);
            int count = Math.Min(SectorSize, data.Length - offset);
            stream.Write(data, offset, count);
            // Pads a partial last sector with zeros: 1000 bytes fill one sector with 512 bytes,
            // then write 488 bytes plus 24 zero bytes.
            stream.Write(new byte[SectorSize - count], 0, SectorSize - count);
        }

        /// <summary>
        /// Writes the FAT sectors listed in Difat, then the DIFAT sectors for the FAT sectors past
        /// the 109 the header holds, each ending with the number of the next one.
        /// </summary>
        private int WriteTables()
        {
            byte[] table = ToBytes(fat, FatEntriesPerSector);
            // FAT sector i holds entries 128i through 128i + 127 and is written at the sector that
            // Difat lists for it.
            for (int i = 0; i < difat.Count; i++)
                WriteSector(difat[i], table, i * SectorSize);

            List<int> difatSectors = new List<int>();
            // Scans forward from the first DIFAT sector for sectors the FAT marks DifatSector; a
            // negative start finds none.
            for (int sector = FirstDifatSectorIndex; sector >= 0 && sector < fat.Count; sector++)
            {
                if (fat[sector] == DifatSector)
                    difatSectors.Add(sector);
            }
            for (int k = 0; k < difatSectors.Count; k++)
            {
                List<int> slots = new List<int>();
                // DIFAT sector k holds 127 FAT sector numbers starting at Difat index 109 + 127k,
                // for example 236 to 362 for k = 1. Unused slots get FreeSector, and the last slot
                // holds the next DIFAT sector or EndOfChain.
                for (int i = 109 + k * (FatEntriesPerSector - 1); slots.Count < FatEntriesPerSector - 1; i++)
                    slots.Add(i < difat.Count ? difat[i] : FreeSector);
                slots.Add(k + 1 < difatSectors.Count ? difatSectors[k + 1] : EndOfChain);
                WriteSector(difatSectors[k], ToBytes(slots, FatEntriesPerSector), 0);
            }
            return difatSectors.Count;
        }

        /// <summary>
        /// The table as little-endian entries, padded with FreeSector to whole sectors.
        /// </summary>
        private static byte[] ToBytes(List<int> table, int entriesPerSector)
        {
            // Rounds up to whole sectors: 130 entries at 128 per sector become 256 entries, or
            // 1024 bytes, and an empty table gives no bytes.
            int count = (table.Count + entriesPerSector - 1) / entriesPerSector * entriesPerSector;
            byte[] data = new byte[count * 4];
            for (int i = 0; i < count; i++)
                BitConverter.GetBytes(i < table.Count ? table[i] : FreeSector).CopyTo(data, i * 4);
            return data;
        }
    }
}
