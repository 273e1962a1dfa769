/*
 * Serializes message properties into the property stream of a compound file storage and its side
 * streams, and parses them back. Write encodes each property as a 16-byte entry. Values of up to 8
 * bytes go in the entry itself, and the other values, nested messages apart, go in streams named
 * by GetStreamName. Read walks the same entries twice: first it takes the in-entry values, from
 * which GetEncoding picks the code page for 8-bit strings, then the stream-held values decoded
 * with it. Encode, Decode and GetFixedSize form the per-type codec that both directions share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MailConverter;
using Rebex.Mail;
using Rebex.OutlookMessages;

namespace qbmws
{
    /// <summary>
    /// Reads and writes the property stream of a message, recipient or attachment storage
    /// [MS-OXMSG 2.4]: a header, then one 16-byte entry per property (tag, flags, value).
    /// Fixed-size values sit in the entry; the others are kept in __substg1.0_ streams named after
    /// the tag, and the entry holds their size.
    /// </summary>
    internal static class MsgPropertyStream
    {
        /// <summary>
        /// Name of the entry table stream; both Read and Write combine it with the storage path.
        /// </summary>
        internal const string StreamName = "__properties_version1.0";
        /// <summary>
        /// Flag bit ORed into a property type to mark it multi-valued; masking it off gives the
        /// item type.
        /// </summary>
        private const MsgPropertyType Multiple = (MsgPropertyType)0x1000;
        /// <summary>
        /// Flags value written into every entry; Read never looks at it.
        /// </summary>
        private const int ReadableWritable = 6;

        /// <summary>
        /// Appends the tag and the type to the prefix, each as 4 uppercase hex digits: tag 0x0037
        /// with type 0x001F gives "__substg1.0_0037001F" under the storage.
        /// </summary>
        internal static string GetStreamName(string storage, int tag, MsgPropertyType type)
        {
            return CompoundFileArchive.CombinePath(storage, Invariant.Format("__substg1.0_{0:X4}{1:X4}", tag, (int)type));
        }

        internal static void Write(MsgPropertyCollection properties, CompoundFileWriter writer, string storage, byte[] header, Encoding ansi)
        {
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            // The header bytes are copied unchanged; Read skips the same number of bytes through
            // headerSize, so the two must agree.
            w.Write(header);
            foreach (MsgProperty property in properties)
            {
                MsgPropertyType type = property.DataType;
                // Puts the tag in the upper 16 bits and the type in the lower; BinaryWriter is
                // little-endian, so the type lands at entry bytes 0-1 and the tag at 2-3, where
                // Read looks. Tag 0x0037 with type 0x001F gives 0x0037001F, written as bytes 1F 00
                // 37 00.
                w.Write(((int)property.Tag << 16) | (int)type);
                w.Write(ReadableWritable);
                int size = GetFixedSize(type);
                // Single values of 2, 4 or 8 bytes fit the 8-byte value slot; a GUID (16 bytes)
                // and every multi-valued type fall through to streams.
                if (size > 0 && size <= 8 && (type & Multiple) == 0)
                {
                    w.Write(Encode(type, property.Value, ansi));
                    // Pads the slot to 8 bytes, e.g. 6 zero bytes after an Integer16, so each
                    // entry stays 16 bytes long.
                    w.Write(new byte[8 - size]);
                    continue;
                }

                string name = GetStreamName(storage, (int)property.Tag, type);
                if (type == MsgPropertyType.Object)
                {
                    ((MsgMessage)property.Value).Write(writer, name, true);
                    // A nested message is written as its own storage under the side-stream name,
                    // and its entry records -1 as the size.
                    size = -1;
                }
                else if ((type & Multiple) == 0)
                {
                    byte[] value = Encode(type, property.Value, ansi);
                    writer.AddStream(name, value);
                    // The recorded size counts the terminator, though the stream holds none: a
                    // String "abc" is stored as 6 bytes with size 8.
                    size = value.Length + GetTerminatorSize(type);
                }
                else if (size > 0)
                {
                    // Multiple fixed-size values follow each other in one stream.
                    MemoryStream values = new MemoryStream();
                    foreach (object item in (Array)property.Value)
                        values.Write(Encode(type & ~Multiple, item, ansi));
                    writer.AddStream(name, values.ToArray());
                    // The size is the combined byte count; three Integer32 items give 12.
                    size = (int)values.Length;
                }
                else
                {
                    // Multiple strings or binaries: a stream of lengths, then one stream per value.
                    MemoryStream lengths = new MemoryStream();
                    BinaryWriter l = new BinaryWriter(lengths);
                    Array items = (Array)property.Value;
                    for (int i = 0; i < items.Length; i++)
                    {
                        byte[] value = Encode(type & ~Multiple, items.GetValue(i), ansi);
                        // Each value gets its own stream: the side-stream name plus "-" and its
                        // index as 8 hex digits, e.g. "-00000001" for the second value.
                        writer.AddStream(name + Invariant.Format("-{0:X8}", i), value);
                        // Each length counts the terminator, and MultipleBinary adds four zero
                        // bytes after it. The records are then 8 bytes for binaries and 4 for
                        // strings, the same sizes ReadStream divides by to count items.
                        l.Write(value.Length + GetTerminatorSize(type & ~Multiple));
                        if (type == MsgPropertyType.MultipleBinary)
                            l.Write(0);
                    }
                    writer.AddStream(name, lengths.ToArray());
                    size = (int)lengths.Length;
                }
                // For stream-held values the slot holds this size, then four zero bytes.
                w.Write(size);
                w.Write(0);
            }
            // The entry table is added after all of its side streams.
            writer.AddStream(CompoundFileArchive.CombinePath(storage, StreamName), data.ToArray());
        }

        /// <summary>
        /// Reads the properties of a storage. Fixed-size values are read first, so that 8-bit
        /// strings are decoded by the code page they name, else by the given encoding. Objects are
        /// left to the caller, which knows what their storage holds. Returns the encoding used.
        /// </summary>
        internal static Encoding Read(MsgPropertyCollection properties, CompoundFileReader reader, string storage, int headerSize, Encoding ansi)
        {
            // The property stream is required here, while ReadStream looks side streams up with
            // FindEntry and treats a missing one as no value.
            byte[] data = reader.GetEntry(CompoundFileArchive.CombinePath(storage, StreamName), true).Data;
            for (int pass = 0; pass < 2; pass++)
            {
                // Entries start at headerSize and go in 16-byte steps; a trailing part shorter
                // than 16 bytes is ignored.
                for (int offset = headerSize; offset + 16 <= data.Length; offset += 16)
                {
                    int tag = BitConverter.ToUInt16(data, offset + 2);
                    MsgPropertyType type = (MsgPropertyType)BitConverter.ToUInt16(data, offset);
                    int size = GetFixedSize(type);
                    bool inEntry = size > 0 && size <= 8 && (type & Multiple) == 0;
                    // Pass 0 takes only in-entry values and pass 1 only stream-held ones; Object
                    // entries are skipped in both.
                    if (inEntry != (pass == 0) || type == MsgPropertyType.Object)
                        continue;
                    object value = inEntry ? Decode(type, data, offset + 8, size, ansi) : ReadStream(reader, GetStreamName(storage, tag, type), type, ansi);
                    // A null value, from a missing stream or a type Decode has no case for, is
                    // dropped. When a tag appears twice, the first value read is kept, so an
                    // in-entry value wins over a stream one.
                    if (value != null && !properties.ContainsTag((MsgPropertyTag)tag))
                        properties.Add(new MsgProperty(properties, (MsgPropertyTag)tag, type, value));
                }
                if (pass == 0)
                    ansi = GetEncoding(properties, ansi);
            }
            return ansi;
        }

        /// <summary>
        /// The encoding of 8-bit strings: the message code page, else the internet code page,
        /// else the fallback.
        /// </summary>
        internal static Encoding GetEncoding(MsgPropertyCollection properties, Encoding fallback)
        {
            // InternetCodepage is the default for MessageCodepage, so the message code page wins:
            // 1252 with 65001 gives 1252, 65001 alone gives 65001, and neither gives the fallback.
            int codePage = properties.GetPropertyValue<int>(MsgPropertyTag.InternetCodepage, 0);
            codePage = properties.GetPropertyValue<int>(MsgPropertyTag.MessageCodepage, codePage);
            return codePage == 0 ? fallback : Encoding.GetEncoding(codePage);
        }

        private static object ReadStream(CompoundFileReader reader, string name, MsgPropertyType type, Encoding ansi)
        {
            CompoundFileEntry entry = reader.FindEntry(name);
            // A missing side stream yields null, which Read treats as an absent property.
            if (entry == null || entry.Data == null)
                return null;
            byte[] data = entry.Data;
            if ((type & Multiple) == 0)
                return Decode(type, data, 0, data.Length, ansi);

            MsgPropertyType itemType = type & ~Multiple;
            int size = GetFixedSize(itemType);
            // Strings and binaries have item size 0; for them the data is the lengths stream, and
            // the values sit in per-index streams.
            bool separate = size == 0;
            if (separate)
                size = type == MsgPropertyType.MultipleBinary ? 8 : 4;
            Type clrType = CsType.GetClrType(itemType);
            if (clrType == null)
                return null;
            // The item count is the stream length divided by the item or record size, so 12 bytes
            // of Integer32 give 3 items; leftover bytes are ignored.
            Array items = Array.CreateInstance(clrType, data.Length / size);
            for (int i = 0; i < items.Length; i++)
            {
                if (!separate)
                {
                    items.SetValue(Decode(itemType, data, i * size, size, ansi), i);
                    continue;
                }
                CompoundFileEntry item = reader.FindEntry(name + Invariant.Format("-{0:X8}", i));
                // The stored lengths only set the count. Each value is decoded from its whole
                // stream, and a missing one decodes as an empty string or array.
                byte[] value = item == null || item.Data == null ? new byte[0] : item.Data;
                items.SetValue(Decode(itemType, value, 0, value.Length, ansi), i);
            }
            return items;
        }

        /// <summary>
        /// Size of a fixed-size value (16 for a GUID, which is kept in a stream), 0 for others.
        /// </summary>
        private static int GetFixedSize(MsgPropertyType type)
        {
            // Masking off the multi-value bit makes this return the item size for multi-valued
            // types too.
            switch (type & ~Multiple)
            {
                case MsgPropertyType.Integer16:
                case MsgPropertyType.Boolean:
                    return 2;
                case MsgPropertyType.Integer32:
                case MsgPropertyType.Floating32:
                case MsgPropertyType.ErrorCode:
                    return 4;
                case MsgPropertyType.Floating64:
                case MsgPropertyType.Currency:
                case MsgPropertyType.FloatingTime:
                case MsgPropertyType.Integer64:
                case MsgPropertyType.Time:
                    return 8;
                case MsgPropertyType.Guid:
                    return 16;
                default:
                    return 0;
            }
        }

        private static int GetTerminatorSize(MsgPropertyType type)
        {
            // The terminator bytes counted in recorded sizes: 2 for String, 1 for String8, none
            // otherwise.
            return type == MsgPropertyType.String ? 2 : type == MsgPropertyType.String8 ? 1 : 0;
        }

        private static byte[] Encode(MsgPropertyType type, object value, Encoding ansi)
        {
            switch (type)
            {
                case MsgPropertyType.Integer16: return BitConverter.GetBytes(Convert.ToInt16(value));
                case MsgPropertyType.Boolean: return BitConverter.GetBytes((short)((bool)value ? 1 : 0));
                case MsgPropertyType.Integer32:
                case MsgPropertyType.ErrorCode: return BitConverter.GetBytes(Convert.ToInt32(value));
                case MsgPropertyType.Floating32: return BitConverter.GetBytes((float)value);
                case MsgPropertyType.Floating64: return BitConverter.GetBytes((double)value);
                // Currency is a 64-bit count of ten-thousandths, so 1.5m is written as 15000; a
                // value that is not a decimal is taken as that count already.
                case MsgPropertyType.Currency: return BitConverter.GetBytes(value is decimal ? (long)((decimal)value * 10000) : Convert.ToInt64(value));
                case MsgPropertyType.FloatingTime: return BitConverter.GetBytes(((DateTime)value).ToOADate());
                case MsgPropertyType.Integer64: return BitConverter.GetBytes((long)value);
                // Time is stored as a UTC FILETIME, and FloatingTime above as an OLE Automation
                // date.
                case MsgPropertyType.Time: return BitConverter.GetBytes(((DateTime)value).ToFileTimeUtc());
                case MsgPropertyType.Guid: return ((Guid)value).ToByteArray();
                case MsgPropertyType.String: return Encoding.Unicode.GetBytes((string)value);
                case MsgPropertyType.String8: return ansi.GetBytes((string)value);
                case MsgPropertyType.Binary: return (byte[])value;
                // Types without a case throw; Write sends Object values down their own branch
                // before reaching this.
                default: throw new MsgMessageException("Unsupported MSG data type {0}.", type);
            }
        }

        private static object Decode(MsgPropertyType type, byte[] data, int offset, int size, Encoding ansi)
        {
            // This check guards every read below; size is the fixed size for in-entry values and
            // the whole stream length for streams.
            if (data.Length < offset + size)
                throw new CompoundFileException("Property value of type {0} is cut short.", type);
            switch (type)
            {
                case MsgPropertyType.Integer16: return BitConverter.ToInt16(data, offset);
                // Only the first of the two Boolean bytes is tested.
                case MsgPropertyType.Boolean: return data[offset] != 0;
                case MsgPropertyType.Integer32:
                case MsgPropertyType.ErrorCode: return BitConverter.ToInt32(data, offset);
                case MsgPropertyType.Floating32: return BitConverter.ToSingle(data, offset);
                case MsgPropertyType.Floating64: return BitConverter.ToDouble(data, offset);
                case MsgPropertyType.Currency: return BitConverter.ToInt64(data, offset) / 10000m;
                case MsgPropertyType.FloatingTime: return DateTime.FromOADate(BitConverter.ToDouble(data, offset));
                case MsgPropertyType.Integer64: return BitConverter.ToInt64(data, offset);
                case MsgPropertyType.Time:
                    long time = BitConverter.ToInt64(data, offset);
                    // FILETIME values below zero or past DateTime.MaxValue become
                    // DateTime.MaxValue instead of throwing.
                    return time < 0 || time > DateTime.MaxValue.ToFileTimeUtc() ? DateTime.MaxValue : DateTime.FromFileTimeUtc(time);
                case MsgPropertyType.Guid: return new Guid(new ReadOnlySpan<byte>(data, offset, 16));
                // Trailing NUL characters are trimmed, so a value with or without a terminator
                // reads back the same.
                case MsgPropertyType.String: return Encoding.Unicode.GetString(data, offset, size).TrimEnd('\0');
                case MsgPropertyType.String8: return ansi.GetString(data, offset, size).TrimEnd('\0');
                // The bytes are copied so the returned array does not share the stream buffer.
                case MsgPropertyType.Binary: return Copy(data, offset, size);
                // Unknown types decode as null, and Read drops null values.
                default: return null;
            }
        }

        private static byte[] Copy(byte[] data, int offset, int size)
        {
            byte[] copy = new byte[size];
            Array.Copy(data, offset, copy, 0, size);
            return copy;
        }
    }
}
