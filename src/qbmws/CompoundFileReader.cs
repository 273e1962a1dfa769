/*
 * Parses a compound file into an in-memory tree of entries, doing all the work in the constructor.
 * The header gives the sector sizes and the starts of the DIFAT, FAT, directory and mini FAT
 * chains. The DIFAT locates the FAT sectors, the FAT links regular sectors into chains, and the
 * root entry's chain is the mini stream that small streams are cut from through the mini FAT. The
 * directory is then walked as trees of siblings, filling Entries by path and each storage's
 * Children. The order matters: the FAT must be complete before any ReadChain, and root.Data must
 * be loaded before any ReadMiniChain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MailConverter;

namespace qbmws
{
    /// <summary>
    /// Reads a compound file [MS-CFB] from a seekable stream, starting at the stream's current
    /// position. The directory and all stream data are read when it is opened, so a damaged file
    /// fails there with a <see cref="CompoundFileException"/>.
    /// </summary>
    internal class CompoundFileReader : CompoundFileArchive
    {
        private const int NoStream = -1;
        private const int EntrySize = 128;

        private readonly Stream stream;
        private readonly long baseOffset;
        private readonly CompoundFileDataStream header;
        /// <summary>
        /// Keyed by path, ignoring case; when two entries share a path, the later one stays here,
        /// though both stay in their parent's Children.
        /// </summary>
        private readonly Dictionary<string, CompoundFileEntry> entries = new Dictionary<string, CompoundFileEntry>(StringComparer.OrdinalIgnoreCase);
        private readonly List<int> fat = new List<int>();
        private readonly List<int> miniFat = new List<int>();
        private readonly List<int> difat = new List<int>();
        private readonly int sectorShift;
        private readonly int miniSectorShift;
        private readonly int miniStreamCutoff;
        /// <summary>
        /// Number of whole or partial sectors after the header; it bounds sector numbers and chain
        /// lengths.
        /// </summary>
        private readonly long sectorCount;
        private readonly byte[] directory;
        private readonly CompoundFileEntry root;

        public CompoundFileReader(Stream fileStream, bool leaveOpen) : base(fileStream, leaveOpen)
        {
            stream = fileStream;
            baseOffset = fileStream.Position;
            byte[] block = new byte[512];
            // The header is read at the stream's starting position, and fewer than 512 bytes there
            // fails.
            if (ReadAt(baseOffset, block) < block.Length)
                throw new CompoundFileException("The compound file is truncated: its header is incomplete.");
            header = new CompoundFileDataStream(block);
            BinaryReader r = new BinaryReader(header);
            if (r.ReadInt64() != Signature)
                throw new CompoundFileException("Not a compound file: the signature is missing.");
            header.Position = 30;
            sectorShift = r.ReadUInt16();
            miniSectorShift = r.ReadUInt16();
            // Only 512-byte (shift 9) and 4096-byte (shift 12) sectors with 64-byte mini sectors
            // are accepted.
            if ((sectorShift != 9 && sectorShift != 12) || miniSectorShift != 6)
                throw new CompoundFileException("Unsupported sector size (shift {0}, mini sector shift {1}).", sectorShift, miniSectorShift);
            // From offset 44: the FAT sector count, the first directory sector, a skipped field,
            // the mini stream cutoff, the first mini FAT sector, another skipped field, then the
            // DIFAT start and count.
            header.Position = 44;
            int fatSectors = r.ReadInt32();
            int firstDirectorySector = r.ReadInt32();
            r.ReadInt32();
            miniStreamCutoff = r.ReadInt32();
            int firstMiniFatSector = r.ReadInt32();
            r.ReadInt32();
            FirstDifatSectorIndex = r.ReadInt32();
            int difatSectors = r.ReadInt32();
            // Rounds up and counts the header as one sector. With 512-byte sectors and 2012 bytes
            // after the start, (2012 - 512 + 511) >> 9 = 3.
            sectorCount = (fileStream.Length - baseOffset - HeaderSize + SectorSize - 1) >> sectorShift;

            // The header locates the first 109 FAT sectors; each DIFAT sector locates the next
            // FatEntriesPerSector - 1 and ends with the number of the next DIFAT sector.
            for (int i = 0; i < 109; i++)
                difat.Add(r.ReadInt32());
            int next = FirstDifatSectorIndex;
            // Exactly difatSectors DIFAT sectors are followed, and ReadSector rejects a next
            // number outside the file.
            for (int n = 0; n < difatSectors; n++)
            {
                byte[] sector = ReadSector(next);
                for (int i = 0; i < FatEntriesPerSector - 1; i++)
                    difat.Add(BitConverter.ToInt32(sector, i * 4));
                next = BitConverter.ToInt32(sector, SectorSize - 4);
            }
            if (fatSectors < 0 || fatSectors > difat.Count)
                throw new CompoundFileException("The header gives {0} FAT sectors, but the DIFAT locates only {1}.", fatSectors, difat.Count);
            // Only the first fatSectors slots locate FAT sectors; with 3 FAT sectors and no DIFAT
            // sectors, 106 of the 109 header slots are dropped.
            difat.RemoveRange(fatSectors, difat.Count - fatSectors);
            // Each FAT sector appends SectorSize / 4 entries in order, so a sector's number is its
            // index in fat; ReadChain accepts only that range.
            foreach (int fatSector in difat)
                AddEntries(fat, ReadSector(fatSector));

            // Both chains are read to EndOfChain (size -1), taking every sector they link.
            directory = ReadChain(firstDirectorySector, -1);
            AddEntries(miniFat, ReadChain(firstMiniFatSector, -1));
            // Entry 0 must be the root: each entry is 128 bytes, with its type byte at offset 66.
            if (directory.Length < EntrySize || directory[66] != CompoundFileEntry.RootType)
                throw new CompoundFileException("The compound file has no root entry.");
            root = new CompoundFileEntry(GetName(0), CompoundFileEntry.RootType);
            // The root's start sector (offset 116) and size (offset 120) give the mini stream,
            // which must be loaded before AddChildren reads any small stream.
            root.Data = ReadChain(BitConverter.ToInt32(directory, 116), GetSize(0));
            // The root's child tree begins at offset 76, and seen holds one flag per directory
            // entry.
            AddChildren(root, string.Empty, BitConverter.ToInt32(directory, 76), new bool[directory.Length / EntrySize]);
        }

        internal override Stream BaseStream { get { return stream; } }
        internal override CompoundFileDataStream Header { get { return header; } }
        internal override Dictionary<string, CompoundFileEntry> Entries { get { return entries; } }
        internal override CompoundFileEntry RootEntry { get { return root; } }
        internal override List<int> Fat { get { return fat; } }
        internal override List<int> MiniFat { get { return miniFat; } }
        internal override List<int> Difat { get { return difat; } }
        internal override long BaseOffset { get { return baseOffset; } }
        internal override int HeaderSize { get { return SectorSize; } }
        internal override int FatEntriesPerSector { get { return SectorSize / 4; } }
        internal override int SectorShift { get { return sectorShift; } }
        internal override int SectorSize { get { return 1 << sectorShift; } }
        internal override int MiniSectorShift { get { return miniSectorShift; } }
        internal override int MiniSectorSize { get { return 1 << miniSectorShift; } }
        internal override int FirstDifatSectorIndex { get; set; }

        /// <summary>
        /// Walks one red-black tree of siblings in order (left, entry, right), so each storage
        /// lists its entries sorted, and descends into the storages met.
        /// </summary>
        private void AddChildren(CompoundFileEntry parent, string path, int id, bool[] seen)
        {
            if (id == NoStream)
                return;
            // The seen flags stop a directory that links an entry twice or in a loop from
            // recursing without end.
            if (id < 0 || id >= seen.Length || seen[id])
                throw new CompoundFileException("Directory entry {0} is out of range or linked twice.", id);
            seen[id] = true;
            int offset = id * EntrySize;
            // Sibling links sit at offset 68 (left) and 72 (right); a storage's child tree is at
            // 76.
            AddChildren(parent, path, BitConverter.ToInt32(directory, offset + 68), seen);
            byte type = directory[offset + 66];
            if (type != CompoundFileEntry.StorageType && type != CompoundFileEntry.StreamType)
                throw new CompoundFileException("Directory entry {0} has the invalid type {1}.", id, type);
            CompoundFileEntry entry = new CompoundFileEntry(GetName(id), type);
            string entryPath = CombinePath(path, entry.Name);
            entries[entryPath] = entry;
            parent.Children.Add(entry);
            entry.StartSector = BitConverter.ToInt32(directory, offset + 116);
            if (type == CompoundFileEntry.StreamType)
            {
                long size = GetSize(id);
                // Streams smaller than miniStreamCutoff are read from the mini stream, and larger
                // ones from regular sectors.
                entry.Data = size < miniStreamCutoff ? ReadMiniChain(entry.StartSector, (int)size) : ReadChain(entry.StartSector, size);
            }
            else
            {
                AddChildren(entry, entryPath, BitConverter.ToInt32(directory, offset + 76), seen);
            }
            AddChildren(parent, path, BitConverter.ToInt32(directory, offset + 72), seen);
        }

        private string GetName(int id)
        {
            int length = BitConverter.ToUInt16(directory, id * EntrySize + 64);
            // The length field at offset 64 counts bytes including the two-byte terminator,
            // clamped to 0 to 62 bytes: a length of 22 gives 20 bytes, which is 10 characters.
            return Encoding.Unicode.GetString(directory, id * EntrySize, Math.Min(Math.Max(length - 2, 0), 62));
        }

        /// <summary>
        /// Version 3 files keep the size in the low 32 bits only.
        /// </summary>
        private long GetSize(int id)
        {
            return sectorShift == 9 ? BitConverter.ToUInt32(directory, id * EntrySize + 120) : BitConverter.ToInt64(directory, id * EntrySize + 120);
        }

        /// <summary>
        /// Reads a chain of regular sectors; a negative size reads the whole chain.
        /// </summary>
        private byte[] ReadChain(int start, long size)
        {
            MemoryStream data = new MemoryStream();
            int sector = start;
            // A negative size reads until EndOfChain; otherwise the loop also stops once size
            // bytes are collected.
            while (sector != EndOfChain && (size < 0 || data.Length < size))
            {
                if (sector < 0 || sector >= fat.Count)
                    throw new CompoundFileException("Invalid sector number {0}: the file has {1} sectors.", sector, sectorCount);
                // No chain may be longer than the file: with 3 sectors of 512 bytes, a chain still
                // going after 1536 bytes throws as a loop.
                if (data.Length >= sectorCount << sectorShift)
                    throw new CompoundFileException("The sector chain starting at {0} loops.", start);
                data.Write(ReadSector(sector), 0, SectorSize);
                sector = fat[sector];
            }
            if (size < 0)
                return data.ToArray();
            if (data.Length < size)
                throw new CompoundFileException("The sector chain starting at {0} ends before its {1} bytes.", start, size);
            // The last sector is cut back to the entry's exact size.
            data.SetLength(size);
            return data.ToArray();
        }

        private byte[] ReadMiniChain(int start, int size)
        {
            byte[] data = new byte[size];
            int miniSector = start;
            // Copies 64 bytes per mini sector, with the last one short: size 100 copies 64 then 36
            // bytes, and size 0 copies nothing.
            for (int offset = 0; offset < size; offset += MiniSectorSize)
            {
                int count = Math.Min(MiniSectorSize, size - offset);
                long at = GetMiniSectorOffset(miniSector);
                // The check also rejects a mini sector whose data would run past the loaded mini
                // stream.
                if (miniSector < 0 || miniSector >= miniFat.Count || at + count > root.Data.Length)
                    throw new CompoundFileException("Mini sector number {0} is past the end of the mini stream.", miniSector);
                Array.Copy(root.Data, at, data, offset, count);
                miniSector = miniFat[miniSector];
            }
            return data;
        }

        private byte[] ReadSector(int sector)
        {
            if (sector < 0 || sector >= sectorCount)
                throw new CompoundFileException("Invalid sector number {0}: the file has {1} sectors.", sector, sectorCount);
            byte[] data = new byte[SectorSize];
            ReadAt(GetSectorOffset(sector), data);
            return data;
        }

        /// <summary>
        /// Fills as much of the buffer as the stream holds; a short last sector reads as zeros.
        /// </summary>
        private int ReadAt(long offset, byte[] buffer)
        {
            stream.Position = offset;
            int total = 0, read;
            // Stream.Read may return fewer bytes than asked, so reads repeat until the buffer is
            // full or the stream ends.
            while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
                total += read;
            return total;
        }

        private static void AddEntries(List<int> table, byte[] data)
        {
            for (int i = 0; i + 4 <= data.Length; i += 4)
                table.Add(BitConverter.ToInt32(data, i));
        }
    }
}
