using System;
using System.IO;

namespace qbmws
{
    /// <summary>
    /// Provides methods for adding attachments to the <see cref="MailMessage"/>.
    /// </summary>
    internal class AttachmentCollection : CheckedList<MsgAttachment>
    {

        /// <include file="NetMail.namespace.xdoc" path="NetMail/AttachmentCollection/Constructor[not(@backref)]/*" />
        internal AttachmentCollection(MsgMessage owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Adds a new <see cref="Attachment"/> from the already-opened stream to the message.
        /// </summary>
        /// <param name="message">Message to attach as an embedded message.</param>
        /// <returns>The <see cref="Attachment"/> object representing just-added attachment.</returns>
        public MsgAttachment AddOpened(MsgMessage message)
        {
            return this.AddOpened(message, null);
        }

        /// <summary>
        /// Adds a new <see cref="Attachment"/> from the already-opened stream to the message.
        /// </summary>
        /// <param name="message">Message to attach as an embedded message.</param>
        /// <param name="fileName">Attachment file name.</param>
        /// <returns>The <see cref="Attachment"/> object representing just-added attachment.</returns>
        public MsgAttachment AddOpened(MsgMessage message, string fileName)
        {
            // The collection's count is read before Add stores the attachment, so each new one
            // receives the number already present, 0 for the first.
            return this.Add(new MsgAttachment(base.Owner, message, base.Items.Count, fileName));
        }

        /// <summary>
        /// Adds a new <see cref="Attachment"/> from the file to the message.
        /// </summary>
        /// <param name="filePath">Attachment file name.</param>
        /// <returns>The <see cref="Attachment"/> object representing just-added attachment.</returns>
        public MsgAttachment AddFile(string filePath)
        {
            return this.AddFile(filePath, null);
        }

        /// <summary>
        /// Adds a new <see cref="Attachment"/> from the file to the message.
        /// </summary>
        /// <param name="filePath">Attachment file name.</param>
        /// <param name="mediaType">Attachment media type.</param>
        /// <returns>The <see cref="Attachment"/> object representing just-added attachment.</returns>
        public MsgAttachment AddFile(string filePath, string mediaType)
        {
            // File.OpenRead throws if the file is missing. The stream is closed as soon as Add
            // returns, so it is not kept for later reads.
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                // Only the file-name part of the path becomes the attachment name; the directory
                // is dropped.
                return this.Add(fileStream, Path.GetFileName(filePath), mediaType);
            }
        }

        /// <summary>
        /// Adds a new <see cref="Attachment"/> from a stream to the message.
        /// </summary>
        /// <param name="stream">Stream containing the attachment content.</param>
        /// <returns>The <see cref="Attachment"/> object representing just-added attachment.</returns>
        public MsgAttachment Add(Stream stream)
        {
            // The name comes from StreamHelper.GetFileName applied to the stream, and the media type stays
            // null.
            return this.Add(stream, StreamHelper.GetFileName(stream), null);
        }

        /// <summary>
        /// Adds a new <see cref="Attachment"/> from a stream to the message.
        /// </summary>
        /// <param name="stream">Stream containing the attachment content.</param>
        /// <param name="name">Attachment file name.</param>
        /// <param name="mediaType">Attachment media type.</param>
        /// <returns>The <see cref="Attachment"/> object representing just-added attachment.</returns>
        public MsgAttachment Add(Stream stream, string name, string mediaType)
        {
            // All Add overloads build the attachment with the same count argument and hand it to
            // Add; they differ only in the extra values passed.
            return this.Add(new MsgAttachment(base.Owner, stream, base.Items.Count, name, mediaType));
        }

        /// <summary>
        /// Adds a new <see cref="Attachment" /> from a stream to the message with the attachment identifier, depth and rendering identifier.
        /// </summary>
        /// <param name="stream">Stream containing the attachment content.</param>
        /// <param name="name">Attachment file name.</param>
        /// <param name="mediaType">Attachment media type.</param>
        /// <param name="contentId">The attachment content identifier.</param>
        /// <param name="depth">The attachment depth.</param>
        /// <param name="renderingIdentifier">The attachment rendering identifier.</param>
        /// <returns>The <see cref="Attachment" /> object representing just-added attachment.</returns>
        public MsgAttachment Add(Stream stream, string name, string mediaType, string contentId, string depth, string renderingIdentifier)
        {
            return this.Add(new MsgAttachment(base.Owner, stream, base.Items.Count, name, mediaType, contentId, depth, renderingIdentifier));
        }

        /// <summary>
        /// Adds a new <see cref="Attachment" /> from a stream to the message with the attachment identifier, depth and rendering identifier.
        /// </summary>
        /// <param name="stream">Stream containing the attachment content.</param>
        /// <param name="name">Attachment file name.</param>
        /// <param name="mediaType">Attachment media type.</param>
        /// <param name="contentId">The attachment content identifier.</param>
        /// <param name="depth">The attachment depth.</param>
        /// <param name="renderingIdentifier">An identifier of attachment rendering placement used usually as Content-ID.</param>
        /// <param name="renderingPlacement">The attachment rendering placement.</param>
        /// <returns>The <see cref="Attachment" /> object representing just-added attachment.</returns>
        public MsgAttachment Add(Stream stream, string name, string mediaType, string contentId, string depth, string renderingIdentifier, string renderingPlacement)
        {
            return this.Add(new MsgAttachment(base.Owner, stream, base.Items.Count, name, mediaType, contentId, depth, renderingIdentifier, renderingPlacement));
        }

        /// <summary>
        /// Adds a new <see cref="Attachment" /> from a stream to the message. This attachment will be marked as a hidden, which means that it will not be shown in the Microsoft Outlook message editor.
        /// </summary>
        /// <param name="stream">Stream containing the attachment content.</param>
        /// <param name="name">Attachment file name.</param>
        /// <param name="contentId">An attachment content identifier.</param>
        /// <param name="depth">An attachment depth.</param>
        /// <param name="renderingIdentifier">The attachment rendering identifier.</param>
        /// <returns>The <see cref="Attachment" /> object representing just-added attachment.</returns>
        public MsgAttachment AddHidden(Stream stream, string name, string contentId, string depth, string renderingIdentifier)
        {
            // Hidden attachments always pass a null media type.
            MsgAttachment attachment = new MsgAttachment(base.Owner, stream, base.Items.Count, name, null, contentId, depth, renderingIdentifier);
            // The hidden flag is set before Add, so the attachment is already marked when it
            // joins the collection.
            attachment.Properties.SetProperty(Rebex.OutlookMessages.MsgPropertyTag.AttachmentHidden, true);
            return this.Add(attachment);
        }

        /// <summary>
        /// Adds a new <see cref="Attachment" /> from a stream to the message. This attachment will be marked as a hidden, which means that it will not be shown in the Microsoft Outlook message editor.
        /// </summary>
        /// <param name="stream">Stream containing the attachment content.</param>
        /// <param name="name">Attachment file name.</param>
        /// <param name="contentId">An attachment content identifier.</param>
        /// <param name="depth">An attachment depth.</param>
        /// <param name="renderingIdentifier">The attachment rendering identifier.</param>
        /// <param name="renderingPlacement">The attachment rendering placement.</param>
        /// <returns>The <see cref="Attachment" /> object representing just-added attachment.</returns>
        public MsgAttachment AddHidden(Stream stream, string name, string contentId, string depth, string renderingIdentifier, string renderingPlacement)
        {
            // Keep this in step with the other AddHidden overload, which builds the same
            // attachment without a rendering placement.
            MsgAttachment attachment = new MsgAttachment(base.Owner, stream, base.Items.Count, name, null, contentId, depth, renderingIdentifier, renderingPlacement);
            // Sets the same hidden flag as the shorter overload, again before Add.
            attachment.Properties.SetProperty(Rebex.OutlookMessages.MsgPropertyTag.AttachmentHidden, true);
            return this.Add(attachment);
        }
    }
}
