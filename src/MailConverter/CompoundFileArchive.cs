/*
 * Gives compound-file archives their shared path, offset and table logic, while subclasses supply
 * the stream, header, entry map, root entry and the Fat, MiniFat and Difat lists. A lookup trims
 * separators from a path and then reads Entries, with the empty path standing for RootEntry.
 * Sector numbers turn into stream positions through the shift values. AddFatEntry grows Fat and
 * reserves slots for the FAT and DIFAT sectors that the table itself needs. Dispose closes
 * BaseStream only when the archive owns it, and the file also holds the exception type and a
 * comparer that orders entries by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;

namespace MailConverter
{
    /// <summary>
    /// Base for reading and writing compound files. Subclasses supply the stream, header, directory entries and
    /// allocation tables. This class resolves paths, computes offsets and grows the tables.
    /// </summary>
    internal abstract class CompoundFileArchive : IDisposable
    {
        #region Constants
        internal const long Signature = -2226271756974174256; // D0 CF 11 E0 A1 B1 1A E1

        internal const int FreeSector = -1;
        internal const int EndOfChain = -2;
        internal const int FatSector = -3;
        internal const int DifatSector = -4;

        internal const char PathSeparator = '/';
        #endregion Constants

        /// <summary>
        /// Only the null check happens here; ownsStream becomes true, so Dispose will close
        /// whatever BaseStream the subclass provides.
        /// </summary>
        protected CompoundFileArchive(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath", "Path cannot be null.");
            }

            ownsStream = true;
        }

        /// <summary>
        /// A stream that cannot seek is refused, since GetSectorOffset yields absolute positions.
        /// With leaveOpen true the caller keeps ownership, and Dispose leaves the stream open.
        /// </summary>
        protected CompoundFileArchive(Stream fileStream, bool leaveOpen)
        {
            if (fileStream == null)
            {
                throw new ArgumentNullException("fileStream", "Stream cannot be null.");
            }

            if (!fileStream.CanSeek)
            {
                throw new NotSupportedException("Only seekable streams are supported.");
            }

            ownsStream = !leaveOpen;
        }

        internal abstract Stream BaseStream { get; }

        internal abstract CompoundFileDataStream Header { get; }

        internal abstract Dictionary<string, CompoundFileEntry> Entries { get; }

        internal abstract CompoundFileEntry RootEntry { get; }

        internal abstract List<int> Fat { get; }

        internal abstract List<int> MiniFat { get; }

        internal abstract List<int> Difat { get; }

        internal abstract long BaseOffset { get; }

        internal abstract int HeaderSize { get; }

        internal abstract int FatEntriesPerSector { get; }
        internal abstract int SectorShift { get; }
        internal abstract int SectorSize { get; }
        internal abstract int MiniSectorShift { get; }
        internal abstract int MiniSectorSize { get; }

        internal abstract int FirstDifatSectorIndex { get; set; }

        /// <summary>
        /// OpenStream and GetChildren throw when the path is missing. FindEntry and the
        /// indexer return null instead.
        /// </summary>
        public CompoundFileDataStream OpenStream(string path)
        {
            return GetEntry(path, true).OpenStream();
        }
        public CompoundFileEntry[] GetChildren(string path)
        {
            return GetEntry(path, true).GetChildren();
        }
        public CompoundFileEntry FindEntry(string path)
        {
            return GetEntry(path, false);
        }

        #region Indexer
        public CompoundFileEntry this[string path] // default indexer
        {
            get
            {
                return FindEntry(path);
            }
        }
        #endregion

        /// <summary>
        /// Separators are trimmed first, so "/a/b/" finds the key "a/b" and Entries must be keyed
        /// in that trimmed form. A path made only of separators, such as "/", trims to empty and
        /// returns RootEntry without reading Entries.
        /// </summary>
        internal CompoundFileEntry GetEntry(string path, bool throwIfMissing)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", "Path cannot be null.");
            }
            path = NormalizePath(path);
            if (path.Length == 0)
            {
                return RootEntry;
            }

            CompoundFileEntry entry;
            if (Entries.TryGetValue(path, out entry))
            {
                return entry;
            }
            if (throwIfMissing)
            {
                throw new InvalidOperationException("Specified path not found.");
            }
            return null;
        }

        /// <summary>
        /// The cast to long comes before the shift so that large sector numbers do not overflow
        /// int. With BaseOffset 0, HeaderSize 512 and SectorShift 9, sector 3 gives 0 + 512 + 1536
        /// = 2048.
        /// </summary>
        internal long GetSectorOffset(int sector)
        {
            return BaseOffset + HeaderSize + ((long)sector << SectorShift);
        }

        /// <summary>
        /// No base or header is added, so the result counts from zero; with MiniSectorShift 6, mini
        /// sector 5 gives 320.
        /// </summary>
        internal long GetMiniSectorOffset(int miniSector)
        {
            return (long)miniSector << MiniSectorShift;
        }

        internal void AddMiniFatEntry(int entry)
        {
            MiniFat.Add(entry);
        }

        /// <summary>
        /// Appends one entry. Each time Fat.Count lands one past a multiple of FatEntriesPerSector,
        /// the next slot is reserved as a FAT sector and its index is recorded in Difat. With 128
        /// per sector, the first call leaves Count 1, so Difat gets 1 and Fat[1] becomes FatSector;
        /// the next reservation comes at Count 129. Marker entries take Fat slots, so one call can
        /// raise Fat.Count by up to three.
        /// </summary>
        internal void AddFatEntry(int entry)
        {
            Fat.Add(entry);

            // The mask acts as a modulo only when FatEntriesPerSector is a power of two.
            if ((Fat.Count & (FatEntriesPerSector - 1)) == 1)
            {
                Difat.Add(Fat.Count);
                Fat.Add(FatSector);

                // Once Difat holds more than 109 entries, every further FatEntriesPerSector - 1 of
                // them also reserves a DIFAT slot in Fat. With 128 per sector this fires at Difat
                // counts 110, 237, 364 and so on.
                if (Difat.Count > 109 && (Difat.Count - 109) % (FatEntriesPerSector - 1) == 1)
                {
                    if (Difat.Count == 110)
                        FirstDifatSectorIndex = Fat.Count;
                    Fat.Add(DifatSector);
                }
            }
        }

        internal static string NormalizePath(string path)
        {
            return path.Trim(PathSeparator);
        }

        /// <summary>
        /// Examples: "a" and "b" give "a/b", "a/" and "/b" give "a/b", and "a/" and "b" give "a/b".
        /// An empty side returns the other unchanged. The trailing separators of first are dropped
        /// only when second starts with one.
        /// </summary>
        internal static string CombinePath(string first, string second)
        {
            if (first.Length == 0)
                return second;
            if (second.Length == 0)
                return first;

            bool firstEndsWithSeparator = first[first.Length - 1] == PathSeparator;
            bool secondStartsWithSeparator = second[0] == PathSeparator;
            if (secondStartsWithSeparator && firstEndsWithSeparator)
                return first.TrimEnd(PathSeparator) + second;
            if (!secondStartsWithSeparator && !firstEndsWithSeparator)
                return string.Format("{0}{1}{2}", first, PathSeparator, second);
            return first + second;
        }

        /// <summary>
        /// Returns the text after the last '/'. "a/b/c" gives "c", a path with no separator comes
        /// back whole, and "a/b/" gives an empty string.
        /// </summary>
        internal static string GetFileName(string path)
        {
            int index = path.LastIndexOf(PathSeparator);
            if (index < 0)
                return path;
            return path.Substring(index + 1);
        }

        /// <summary>
        /// "a/b/c" gives "a/b" and "a" gives an empty string. A separator at index 0, as in "/a",
        /// gives "/" rather than an empty string.
        /// </summary>
        internal static string GetParentPath(string path)
        {
            int index = path.LastIndexOf(PathSeparator);
            if (index < 0)
                return string.Empty;
            if (index == 0)
                return path[0].ToString();
            return path.Substring(0, index);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && ownsStream)
            {
                BaseStream.Close();
            }
        }

        public void Close()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void IDisposable.Dispose()
        {
            Close();
        }

        private bool ownsStream;
    }
    

    [Serializable]
    internal class CompoundFileException : Exception
    {
        public CompoundFileException(string message) : base(message)
        {
        }

        public CompoundFileException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The message is formatted with string.Format. A call with a message and an Exception
        /// binds to the constructor above instead, because that overload matches more closely.
        /// </summary>
        internal CompoundFileException(string format, params object[] args) : base(string.Format(format, args))
        {
        }
    }

    /// <summary>
    /// Orders entries by name length first, and only then by ordinal case-insensitive comparison.
    /// So "Zz" sorts before "abc", and "ab" equals "AB".
    /// </summary>
    internal class EntryNameComparer : IComparer<CompoundFileEntry>
    {
        private static EntryNameComparer instance;

        public static EntryNameComparer Default
        {
            get
            {
                return instance;
            }
        }
        static EntryNameComparer()
        {
            instance = new EntryNameComparer();
        }

        public int Compare(CompoundFileEntry x, CompoundFileEntry y)
        {
            
            if (x.Name.Length < y.Name.Length)
            {
                return -1;
            }
            if (x.Name.Length > y.Name.Length)
            {
                return 1;
            }
            return StringComparer.OrdinalIgnoreCase.Compare(x.Name, y.Name);
        }
    }
}
