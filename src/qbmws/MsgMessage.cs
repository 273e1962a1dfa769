/*
 * Holds an Outlook message as a property collection plus lists of recipients and attachments, and
 * moves it to and from a compound file. Save writes the top-level message at the root storage,
 * then the named-property map once, then commits. Write recurses into numbered substorages for
 * each recipient and attachment. Load reads the named-property map first, then Read fills the
 * properties and walks the child storages. An attachment's object storage becomes a nested message
 * that is read with a 24-byte header and shares its parent's named-property map. Loaded messages
 * are always created as Unicode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MailConverter;
using Rebex.OutlookMessages;

namespace qbmws
{
    /// <summary>
    /// An Outlook message [MS-OXMSG]: its properties, recipients and attachments, kept in a
    /// compound file, or in a storage of another message when it is embedded there.
    /// </summary>
    internal class MsgMessage : IProvider
    {
        /// <summary>
        /// Child storages are named by prefix plus index as eight uppercase hex digits, e.g.
        /// recipient 10 is "__recip_version1.0_#0000000A". Read matches the prefixes
        /// case-insensitively.
        /// </summary>
        private const string RecipientPrefix = "__recip_version1.0_#";
        private const string AttachmentPrefix = "__attach_version1.0_#";
        /// <summary>
        /// Attach method value that marks an attachment whose object storage holds a message; Read
        /// checks it to decide between an embedded message and OLE data.
        /// </summary>
        private const int EmbeddedMessage = 5;

        private readonly bool unicode;
        /// <summary>
        /// Shared by a message and every message embedded in it, so named-property ids stay
        /// consistent across the file; only Save writes it, once, at the root.
        /// </summary>
        private readonly MsgCustomPropertyNames customPropertyNames;
        private readonly MsgPropertyCollection properties;
        private readonly CheckedList<MsgPropertyCollection> recipients;
        private readonly AttachmentCollection attachments;

        /// <summary>
        /// Without this provider, Encoding.GetEncoding(1252) and other Windows code pages are not
        /// available on .NET Core.
        /// </summary>
        static MsgMessage()
        {
            // 8-bit strings use Windows code pages
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// A new message; an embedded one shares the named-property map of the message holding it.
        /// </summary>
        internal MsgMessage(bool unicode, MsgMessage parent)
        {
            this.unicode = unicode;
            customPropertyNames = parent == null ? new MsgCustomPropertyNames() : parent.customPropertyNames;
            properties = new MsgPropertyCollection(this);
            recipients = new CheckedList<MsgPropertyCollection>(this);
            attachments = new AttachmentCollection(this);
        }

        public bool IsUnicode
        {
            get { return unicode; }
        }

        public MsgCustomPropertyNames CustomPropertyNames
        {
            get { return customPropertyNames; }
        }

        internal MsgPropertyCollection Properties
        {
            get { return properties; }
        }

        internal CheckedList<MsgPropertyCollection> Recipients
        {
            get { return recipients; }
        }

        internal AttachmentCollection Attachments
        {
            get { return attachments; }
        }

        /// <summary>
        /// RowId is the count before the add, so rows are numbered 0, 1, 2 in insertion order, the
        /// same index Write uses in the recipient storage name.
        /// </summary>
        internal MsgPropertyCollection AddRecipient()
        {
            MsgPropertyCollection recipient = new MsgPropertyCollection(this);
            recipient.SetProperty(MsgPropertyTag.RowId, recipients.Count);
            return recipients.Add(recipient);
        }

        /// <summary>
        /// Writes the message as a .msg file.
        /// </summary>
        internal void Save(Stream output)
        {
            using (CompoundFileWriter writer = new CompoundFileWriter(output, true))
            {
                // The root storage is the empty string, so Write adds no storage, and embedded is
                // false so the property header is 32 bytes.
                Write(writer, string.Empty, false);
                // Written after the whole message tree, so it also covers properties of embedded
                // messages, which share this map.
                customPropertyNames.Write(writer);
                writer.Commit();
            }
        }

        /// <summary>
        /// Writes the message into a storage: its property stream (whose header is 8 bytes shorter
        /// for an embedded message), then a storage per recipient and per attachment.
        /// </summary>
        internal void Write(CompoundFileWriter writer, string storage, bool embedded)
        {
            // The root storage already exists; only substorages are added here.
            if (storage.Length > 0)
                writer.AddStorage(storage);
            // The ANSI encoding is taken from the message's own properties, falling back to code
            // page 1252, and is reused for every recipient and attachment below.
            Encoding ansi = MsgPropertyStream.GetEncoding(properties, Encoding.GetEncoding(1252));
            MemoryStream header = new MemoryStream();
            BinaryWriter w = new BinaryWriter(header);
            // Header: 8 zero bytes, next recipient id, next attachment id, recipient count,
            // attachment count. Ids run 0 to n-1, so the next id equals the count.
            w.Write(0L);
            w.Write(recipients.Count);
            w.Write(attachments.Count);
            w.Write(recipients.Count);
            w.Write(attachments.Count);
            // A top-level message gets 8 more zero bytes, 32 in all; an embedded one stops at 24.
            // Load and Read pass these same sizes back.
            if (!embedded)
                w.Write(0L);
            MsgPropertyStream.Write(properties, writer, storage, header.ToArray(), ansi);
            // Recipient and attachment property streams carry an 8-byte zero header, the size Read
            // expects for them.
            for (int i = 0; i < recipients.Count; i++)
            {
                string path = CompoundFileArchive.CombinePath(storage, RecipientPrefix + i.ToString("X8"));
                writer.AddStorage(path);
                MsgPropertyStream.Write(recipients[i], writer, path, new byte[8], ansi);
            }
            for (int i = 0; i < attachments.Count; i++)
            {
                string path = CompoundFileArchive.CombinePath(storage, AttachmentPrefix + i.ToString("X8"));
                writer.AddStorage(path);
                MsgPropertyStream.Write(attachments[i].Properties, writer, path, new byte[8], ansi);
            }
        }

        /// <summary>
        /// Reads a .msg file from the stream's current position.
        /// </summary>
        internal static MsgMessage Load(Stream input)
        {
            using (CompoundFileReader reader = new CompoundFileReader(input, true))
            {
                // A loaded message is always Unicode and has no parent, so it gets its own
                // named-property map for Read to fill.
                MsgMessage message = new MsgMessage(true, null);
                message.customPropertyNames.Read(reader);
                // Top-level header size 32, with 1252 as the starting ANSI encoding until the
                // properties name another.
                message.Read(reader, string.Empty, 32, Encoding.GetEncoding(1252));
                return message;
            }
        }

        /// <summary>
        /// Reads the message from a storage. An attachment's object storage becomes an embedded
        /// message, or, for an OLE object, the data of its CONTENTS stream.
        /// </summary>
        private void Read(CompoundFileReader reader, string storage, int headerSize, Encoding ansi)
        {
            // The encoding returned by the property read may differ from the one passed in, and it
            // is the one recipients and embedded messages are read with.
            ansi = MsgPropertyStream.Read(properties, reader, storage, headerSize, ansi);
            // Children matching neither prefix, such as the property stream itself, are skipped.
            foreach (CompoundFileEntry entry in reader.GetChildren(storage))
            {
                string path = CompoundFileArchive.CombinePath(storage, entry.Name);
                if (entry.Name.StartsWith(RecipientPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    MsgPropertyCollection recipient = new MsgPropertyCollection(this);
                    MsgPropertyStream.Read(recipient, reader, path, 8, ansi);
                    recipients.Add(recipient);
                }
                else if (entry.Name.StartsWith(AttachmentPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    MsgAttachment attachment = new MsgAttachment(this);
                    MsgPropertyCollection props = attachment.Properties;
                    MsgPropertyStream.Read(props, reader, path, 8, ansi);
                    // Name of the entry that holds the attachment's object property inside this
                    // attachment storage.
                    string data = MsgPropertyStream.GetStreamName(path, (int)MsgPropertyTag.AttachDataObject, MsgPropertyType.Object);
                    // Only when that entry exists and the property read did not already give the
                    // object property.
                    if (reader.FindEntry(data) != null && !props.ContainsTag(MsgPropertyTag.AttachDataObject))
                    {
                        if (props.GetPropertyValue<int>(MsgPropertyTag.AttachMethod) == EmbeddedMessage)
                        {
                            // The nested message has this message as parent, so it shares the
                            // named-property map, and it is read with the 24-byte embedded header.
                            MsgMessage message = new MsgMessage(true, this);
                            message.Read(reader, data, 24, ansi);
                            props.Add(new MsgProperty(props, MsgPropertyTag.AttachDataObject, MsgPropertyType.Object, message));
                        }
                        else
                        {
                            // Any other attach method with an object storage is kept as binary
                            // data taken from the OLE storage.
                            props.SetProperty(MsgPropertyTag.AttachDataBinary, ReadOleObject(reader, data));
                        }
                    }
                    // Attachments keep the order in which the reader lists the child storages.
                    attachments.Add(attachment);
                }
            }
        }

        /// <summary>
        /// The data an OLE object storage presents: its CONTENTS stream, or, without one, the
        /// storage itself as a compound file.
        /// </summary>
        private static byte[] ReadOleObject(CompoundFileReader reader, string storage)
        {
            // Every entry under the storage is copied into a new compound file with the storage
            // prefix removed, so the storage becomes that file's root.
            MemoryStream output = new MemoryStream();
            using (CompoundFileWriter writer = new CompoundFileWriter(output, true))
            {
                foreach (KeyValuePair<string, CompoundFileEntry> entry in reader.Entries)
                {
                    // Matching on the storage plus the separator keeps a sibling whose name merely
                    // starts the same, such as "A/BC/x" for storage "A/B", out of the copy.
                    if (!entry.Key.StartsWith(storage + CompoundFileArchive.PathSeparator, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Cuts the storage path and one separator character, e.g. "A/B/CONTENTS"
                    // becomes "CONTENTS".
                    string path = entry.Key.Substring(storage.Length + 1);
                    // Streams are copied with their data; storages are created empty and filled by
                    // the entries below them.
                    if (entry.Value.Type == CompoundFileEntry.StreamType)
                        writer.AddStream(path, entry.Value.Data);
                    else
                        writer.AddStorage(path);
                }
                writer.Commit();
            }
            // The rebuilt file is what is returned when extraction fails with a
            // CompoundFileException; the TNEF flag is not used.
            byte[] file = output.ToArray();
            try
            {
                bool isTnef;
                return MsgFileFormat.ExtractMessageStream(file, out isTnef).ToArray();
            }
            catch (CompoundFileException)
            {
                return file;
            }
        }
    }
}
