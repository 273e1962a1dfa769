/*
 * Converts a MIME message to an Outlook message and back. Load checks the compound-file signature,
 * reads the file with MsgMessage.Load and passes it to ToMime; Save builds the message through
 * Create and writes it with MsgMessage.Save. Create maps headers to MAPI properties and adds a
 * recipient row for each To, Cc and Bcc address. It lets Collect pick the bodies and attachments,
 * and recurses for attached messages, which share the parent's named-property map. ToMime copies
 * the transport headers, overrides them with headers derived from properties, and builds a mixed,
 * alternative and related part tree according to which bodies and attachments are present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MailConverter;
using Rebex;
using Rebex.Mime;
using Rebex.Mime.Headers;
using Rebex.OutlookMessages;

namespace qbmws
{
    /// <summary>
    /// Converts between a MIME message and an Outlook message (.msg): sender, recipients, dates and
    /// other envelope fields, the text and HTML bodies, attachments, and an attached message as an
    /// embedded message.
    /// </summary>
    internal static class MsgMimeConverter
    {
        /// <summary>
        /// Address type written for every address, and the only type whose e-mail address
        /// GetSmtpAddress accepts, compared case-insensitively.
        /// </summary>
        private const string Smtp = "SMTP";
        /// <summary>
        /// Order matters: index i maps to MAPI recipient type i + 1 (To 1, Cc 2, Bcc 3), and ToMime
        /// maps a type back to index type - 1.
        /// </summary>
        private static readonly string[] RecipientHeaders = { "To", "Cc", "Bcc" };

        /// <summary>
        /// Reads the file as a .msg when it starts with the compound-file signature; gives null for
        /// any other file.
        /// </summary>
        internal static MimeMessage Load(string path)
        {
            using (FileStream input = File.OpenRead(path))
            {
                byte[] signature = new byte[8];
                // The first 8 bytes are compared as one Int64 with the compound-file signature; a
                // file shorter than 8 bytes gives null.
                if (input.Read(signature, 0, 8) < 8 || BitConverter.ToInt64(signature, 0) != CompoundFileArchive.Signature)
                    return null;
                // MsgMessage.Load reads from the current position, so the stream is rewound past
                // the signature check.
                input.Position = 0;
                return ToMime(MsgMessage.Load(input));
            }
        }

        /// <summary>
        /// Writes the message as a Unicode .msg file.
        /// </summary>
        internal static void Save(MimeMessage message, Stream output)
        {
            // Only Unicode is set; every other option keeps the default of MessageCreationFlags,
            // and a null parent gives the message its own named-property map.
            MessageCreationFlags flags = new MessageCreationFlags();
            flags.Unicode = true;
            Create(message, flags, null).Save(output);
        }

        private static MsgMessage Create(MimeEntity mime, MessageCreationFlags flags, MsgMessage parent)
        {
            MsgMessage msg = new MsgMessage(flags.Unicode, parent);
            MsgPropertyCollection p = msg.Properties;
            // Every created message, embedded ones too, gets the ordinary note class.
            p.SetProperty(MsgPropertyTag.MessageClass, "IPM.Note");
            p.SetProperty<string>(MsgPropertyTag.Subject, HeaderText(mime, "Subject"));
            MailAddress from = FirstAddress(mime, "From");
            // With no Sender header the From address fills both the sender and the
            // sent-representing properties.
            MailAddress sender = FirstAddress(mime, "Sender") ?? from;
            if (sender != null)
            {
                SetAddress(p, MsgPropertyTag.SenderName, MsgPropertyTag.SenderEmailAddress, MsgPropertyTag.SenderAddressType, sender);
                // ToMime prefers this SMTP address property when it reads the sender back.
                p.SetProperty(MsgPropertyTag.SenderSmtpAddress, sender.Address);
            }
            if (from != null)
                SetAddress(p, MsgPropertyTag.SentRepresentingName, MsgPropertyTag.SentRepresentingEmailAddress, MsgPropertyTag.SentRepresentingAddressType, from);
            DateTime date;
            // Both times get the same parsed Date; a missing or unparsable Date leaves both unset.
            if (TryParseDate(HeaderText(mime, "Date"), out date))
            {
                p.SetTimeProperty(MsgPropertyTag.ClientSubmitTime, date);
                p.SetTimeProperty(MsgPropertyTag.MessageDeliveryTime, date);
            }
            p.SetProperty<string>(MsgPropertyTag.InternetMessageId, HeaderText(mime, "Message-ID"));
            // With no Priority header the priority follows the importance, e.g. importance 2 gives
            // priority 1.
            int importance = GetImportance(mime);
            p.SetProperty(MsgPropertyTag.Importance, importance);
            p.SetProperty(MsgPropertyTag.Priority, GetPriority(mime, importance));
            if (flags.IncludeHeaders)
                p.SetProperty(MsgPropertyTag.TransportMessageHeaders, GetHeaderBlock(mime));
            // 8 is the MAPI unsent flag and 1 the read flag.
            p.SetProperty(MsgPropertyTag.MessageFlags, flags.Unsent ? 8 : 1);
            // 65001 is the UTF-8 code page, matching the UTF-8 HTML bytes written below; ToMime
            // decodes the HTML body with this code page.
            p.SetProperty(MsgPropertyTag.InternetCodepage, 65001);
            // 0x40000 is the MAPI Unicode-support bit of the store mask, set only on a top-level
            // Unicode message.
            if (flags.Unicode && !flags.IsEmbedded)
                p.SetProperty(MsgPropertyTag.StoreSupportMask, 0x40000);

            // Parallel to RecipientHeaders, so index kind picks the display property of the same
            // header.
            MsgPropertyTag[] displayTags = { MsgPropertyTag.DisplayTo, MsgPropertyTag.DisplayCc, MsgPropertyTag.DisplayBcc };
            for (int kind = 0; kind < RecipientHeaders.Length; kind++)
            {
                List<string> names = new List<string>();
                // A missing header, or one not parsed as an address list, adds no recipients, but
                // the display property below is still set, to an empty string.
                MailAddressCollection addresses = mime.GetHeader(RecipientHeaders[kind]) as MailAddressCollection;
                foreach (MailAddress address in addresses ?? new MailAddressCollection())
                {
                    // Rows are numbered across all kinds, so To recipients come first, then Cc,
                    // then Bcc.
                    MsgPropertyCollection r = msg.AddRecipient();
                    r.SetProperty(MsgPropertyTag.RecipientType, kind + 1);
                    SetAddress(r, MsgPropertyTag.DisplayName, MsgPropertyTag.EmailAddress, MsgPropertyTag.AddressType, address);
                    r.SetProperty(MsgPropertyTag.SmtpAddress, address.Address);
                    r.SetProperty(MsgPropertyTag.ObjectType, 6);
                    r.SetProperty(MsgPropertyTag.DisplayType, 0);
                    // Read back after SetAddress, so an address without a display name shows as
                    // its address.
                    names.Add(r.GetPropertyValue<string>(MsgPropertyTag.DisplayName));
                }
                p.SetProperty(displayTags[kind], string.Join("; ", names));
            }

            string text = null, html = null;
            List<MimeEntity> attachments = new List<MimeEntity>();
            List<bool> inline = new List<bool>();
            Collect(mime, false, ref text, ref html, attachments, inline);
            // A body is written when either the format or the fallback selects it, so Html with a
            // Text fallback writes both bodies.
            if (text != null && (flags.BodyFormat == MsgBodyFormat.Text || flags.FallbackBodyFormat == MsgBodyFormat.Text))
                p.SetProperty(MsgPropertyTag.Body, text);
            if (html != null && (flags.BodyFormat == MsgBodyFormat.Html || flags.FallbackBodyFormat == MsgBodyFormat.Html))
                p.SetProperty(MsgPropertyTag.BodyHtml, Encoding.UTF8.GetBytes(html));
            // The bodies are kept even when attachments are left out.
            if (!flags.IncludeAttachments)
                return msg;

            for (int i = 0; i < attachments.Count; i++)
            {
                MimeEntity part = attachments[i];
                string name = GetFileName(part);
                // An attached message becomes an embedded message with this message as parent,
                // named by the part's file name or else its subject.
                if (part.IsEmbeddedMessage && part.ContentMessage != null)
                {
                    MessageCreationFlags embedded = new MessageCreationFlags
                    {
                        Unsent = flags.Unsent, IncludeAttachments = true, IncludeHeaders = flags.IncludeHeaders, Unicode = flags.Unicode,
                        BodyFormat = flags.BodyFormat, FallbackBodyFormat = flags.FallbackBodyFormat, IsEmbedded = true,
                    };
                    // Embedded messages always include their attachments and otherwise copy the
                    // parent's options, marked as embedded so they get no store mask.
                    msg.Attachments.AddOpened(Create(part.ContentMessage, embedded, msg), name ?? HeaderText(part.ContentMessage, "Subject"));
                    continue;
                }
                MessageId contentId = part.GetHeader("Content-ID") as MessageId;
                MsgAttachment attachment = msg.Attachments.Add(part.GetContentStream(), name, part.ContentType.MediaType, contentId == null ? null : contentId.Id, null, null);
                // Only inline parts with a content id are hidden; an inline part without an id
                // stays a visible attachment.
                if (inline[i] && contentId != null)
                    attachment.Properties.SetProperty(MsgPropertyTag.AttachmentHidden, true);
            }
            return msg;
        }

        /// <summary>
        /// Finds the first text and HTML bodies that are not attachments; every other leaf is an
        /// attachment, inline when it is a part of multipart/related or has an inline disposition.
        /// </summary>
        private static void Collect(MimeEntity entity, bool related, ref string text, ref string html, List<MimeEntity> attachments, List<bool> inline)
        {
            if (entity.IsMultipart)
            {
                // Children are marked related only when this multipart is multipart/related; the
                // outer flag is not inherited, so a multipart/alternative inside a related part
                // passes false to its own children.
                foreach (MimeEntity part in entity.Parts)
                    Collect(part, entity.ContentType.MediaType == "multipart/related", ref text, ref html, attachments, inline);
                // A signed entity's content message is walked too, with the flag this entity got.
                if (entity.IsSigned && entity.ContentMessage != null)
                    Collect(entity.ContentMessage, related, ref text, ref html, attachments, inline);
                return;
            }
            ContentType disposition = GetDisposition(entity);
            // Keeps the text after the slash, e.g. "disposition/inline" gives "inline".
            string type = disposition == null ? null : disposition.MediaType.Substring(disposition.MediaType.IndexOf('/') + 1);
            // A filename or name parameter alone makes a part an attachment, even with an inline
            // disposition.
            bool attached = type == DispositionTypeNames.Attachment || GetFileName(entity) != null;
            // Only the first text/plain part becomes the body; a second one is collected as an
            // attachment. The same holds for text/html below.
            if (!attached && entity.ContentType.MediaType == "text/plain" && text == null)
            {
                text = Decode(entity);
                return;
            }
            if (!attached && entity.ContentType.MediaType == "text/html" && html == null)
            {
                html = Decode(entity);
                return;
            }
            attachments.Add(entity);
            // Parallel to attachments: entry i says whether attachment i is inline.
            inline.Add(related || type == DispositionTypeNames.Inline);
        }

        private static MimeMessage ToMime(MsgMessage msg)
        {
            MsgPropertyCollection p = msg.Properties;
            MimeMessage mime = new MimeMessage();
            // Transport headers are parsed by loading them as a message with an empty body after
            // the blank line.
            string headers = p.GetPropertyValue<string>(MsgPropertyTag.TransportMessageHeaders);
            if (headers != null && headers.Trim().Length > 0)
            {
                MimeMessage parsed = new MimeMessage();
                parsed.Load(new MemoryStream(Encoding.UTF8.GetBytes(headers.Trim() + "\r\n\r\n")), false, 65536);
                foreach (MimeHeader header in parsed.Headers)
                {
                    // Content headers are dropped because the body structure is rebuilt below.
                    if (!header.Name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        mime.Headers.Add(header);
                }
            }
            // Added only when the transport headers lacked it.
            if (mime.GetHeader("MIME-Version") == null)
                mime.Headers.Add(new MimeHeader("MIME-Version", new Unparsed("1.0")));

            string subject = p.GetPropertyValue<string>(MsgPropertyTag.Subject);
            // CR is removed and LF becomes a space, so "a\r\nb" becomes "a b".
            if (subject != null)
                mime.SetHeader("Subject", new Unstructured(subject.Replace("\r", "").Replace("\n", " "), false));
            // An Exchange sender is known by its SMTP address property, else by the From header kept above.
            string senderAddress = GetSmtpAddress(p, MsgPropertyTag.SenderSmtpAddress, MsgPropertyTag.SenderAddressType, MsgPropertyTag.SenderEmailAddress)
                ?? GetSmtpAddress(p, null, MsgPropertyTag.SentRepresentingAddressType, MsgPropertyTag.SentRepresentingEmailAddress);
            if (senderAddress != null)
                mime.SetHeader("From", ToCollection(new MailAddress(senderAddress, p.GetPropertyValue<string>(MsgPropertyTag.SenderName) ?? p.GetPropertyValue<string>(MsgPropertyTag.SentRepresentingName))));

            MailAddressCollection[] recipients = { new MailAddressCollection(), new MailAddressCollection(), new MailAddressCollection() };
            foreach (MsgPropertyCollection r in msg.Recipients)
            {
                // A missing type counts as To; masking with 3 drops higher flag bits, e.g.
                // 0x10000001 gives 1, and a result of 0 is skipped below.
                int kind = r.GetPropertyValue<int>(MsgPropertyTag.RecipientType, 1) & 3;
                string address = GetSmtpAddress(r, MsgPropertyTag.SmtpAddress, MsgPropertyTag.AddressType, MsgPropertyTag.EmailAddress);
                string name = r.GetPropertyValue<string>(MsgPropertyTag.DisplayName);
                if (kind > 0 && address != null)
                    recipients[kind - 1].Add(new MailAddress(address, name == address ? null : name));
            }
            for (int kind = 0; kind < recipients.Length; kind++)
            {
                // A kind with no usable recipient sets no header, so a header of that kind copied
                // from the transport headers stays.
                if (recipients[kind].Count > 0)
                    mime.SetHeader(RecipientHeaders[kind], recipients[kind]);
            }

            // Submit time is preferred over delivery time, and the date is always written in UTC
            // with a +0000 zone.
            MsgProperty date = p[MsgPropertyTag.ClientSubmitTime] ?? p[MsgPropertyTag.MessageDeliveryTime];
            if (date != null && date.Value is DateTime)
                mime.SetHeader("Date", new Unparsed(((DateTime)date.Value).ToUniversalTime().ToString("ddd, dd MMM yyyy HH:mm:ss +0000", CultureInfo.InvariantCulture)));
            string messageId = p.GetPropertyValue<string>(MsgPropertyTag.InternetMessageId);
            if (!string.IsNullOrEmpty(messageId))
                mime.SetHeader("Message-ID", new MessageId(messageId));

            string text = p.GetPropertyValue<string>(MsgPropertyTag.Body);
            byte[] html = null;
            Encoding htmlCharset = Encoding.UTF8;
            MsgProperty htmlBody = p[MsgPropertyTag.BodyHtml];
            // Binary HTML is decoded with the message's internet code page, 1252 when missing;
            // string HTML is re-encoded as UTF-8.
            if (htmlBody != null && htmlBody.Value is byte[])
            {
                html = (byte[])htmlBody.Value;
                htmlCharset = Encoding.GetEncoding(p.GetPropertyValue<int>(MsgPropertyTag.InternetCodepage, 1252));
            }
            else if (htmlBody != null && htmlBody.Value is string)
            {
                html = Encoding.UTF8.GetBytes((string)htmlBody.Value);
            }
            // A body kept only as compressed RTF gets its HTML from the RTF converter.
            byte[] rtf = p.GetPropertyValue<byte[]>(MsgPropertyTag.RtfCompressed);
            if (html == null && rtf != null)
            {
                html = Encoding.UTF8.GetBytes(CompressedRtf.ToHtml(rtf));
                htmlCharset = Encoding.UTF8;
            }

            List<MsgAttachment> inline = new List<MsgAttachment>(), attached = new List<MsgAttachment>();
            // Decoded once so each attachment's content id can be searched for.
            string htmlText = html == null ? null : htmlCharset.GetString(html);
            foreach (MsgAttachment attachment in msg.Attachments)
            {
                string cid = attachment.Properties.GetPropertyValue<string>(MsgPropertyTag.AttachContentId);
                // Inline only with an HTML body and a content id, when the attachment is hidden or
                // the HTML references it, e.g. id "img1" in src="cid:img1".
                bool isInline = html != null && !string.IsNullOrEmpty(cid)
                    && (attachment.Properties.GetPropertyValue<bool>(MsgPropertyTag.AttachmentHidden) || htmlText.Contains("cid:" + cid));
                (isInline ? inline : attached).Add(attachment);
            }

            MimeEntity body = mime;
            // With regular attachments the root becomes multipart/mixed and the bodies go into its
            // first child; the attachments are added after it at the end.
            if (attached.Count > 0)
            {
                mime.ContentType = new ContentType("multipart/mixed");
                body = NewPart(mime);
            }
            MimeEntity htmlPart = body;
            // Both bodies give multipart/alternative with the text first and the HTML second,
            // where htmlPart now points.
            if (text != null && html != null)
            {
                body.ContentType = new ContentType("multipart/alternative");
                SetText(NewPart(body), "text/plain", Encoding.UTF8.GetBytes(text), Encoding.UTF8);
                htmlPart = NewPart(body);
            }
            else if (html == null)
            {
                // Without HTML the body is plain text, empty when there is no text either.
                SetText(body, "text/plain", Encoding.UTF8.GetBytes(text ?? ""), Encoding.UTF8);
            }
            // Inline attachments make the HTML part multipart/related with the HTML first, e.g.
            // text, HTML, one image and one file give mixed(alternative(text, related(html,
            // image)), file).
            if (html != null && inline.Count > 0)
            {
                htmlPart.ContentType = new ContentType("multipart/related");
                SetText(NewPart(htmlPart), "text/html", html, htmlCharset);
                foreach (MsgAttachment attachment in inline)
                    SetAttachment(NewPart(htmlPart), attachment, DispositionTypeNames.Inline);
            }
            else if (html != null)
            {
                SetText(htmlPart, "text/html", html, htmlCharset);
            }
            foreach (MsgAttachment attachment in attached)
                SetAttachment(NewPart(mime), attachment, DispositionTypeNames.Attachment);
            return mime;
        }

        private static void SetAttachment(MimeEntity part, MsgAttachment attachment, string disposition)
        {
            MsgPropertyCollection a = attachment.Properties;
            // The name prefers the long file name, then the short one, then the display name.
            string name = a.GetPropertyValue<string>(MsgPropertyTag.AttachLongFilename) ?? a.GetPropertyValue<string>(MsgPropertyTag.AttachFilename)
                ?? a.GetPropertyValue<string>(MsgPropertyTag.DisplayName);
            MsgProperty data = a[MsgPropertyTag.AttachDataBinary];
            MsgMessage embedded = data == null ? null : data.Value as MsgMessage;
            if (embedded != null)
            {
                part.ContentType = new ContentType("message/rfc822");
                part.SetContent(ToMime(embedded));
            }
            else
            {
                string mediaType = a.GetPropertyValue<string>(MsgPropertyTag.AttachMimeTag);
                // The stored media type is used only when it has a slash after its first
                // character, e.g. "image" gives application/octet-stream.
                ContentType type = new ContentType(mediaType != null && mediaType.IndexOf('/') > 0 ? mediaType : "application/octet-stream");
                if (!string.IsNullOrEmpty(name))
                    type.Parameters.Add("name", name);
                // Missing or non-binary data gives an empty body.
                SetBody(part, type, data == null ? new byte[0] : data.Value as byte[] ?? new byte[0]);
            }
            // A name that needs quoting or encoding is left to the name parameter of the Content-Type.
            if (!string.IsNullOrEmpty(name) && Regex.IsMatch(name, "^[ !#-\\[\\]-~]+$"))
                disposition += "; filename=\"" + name + "\"";
            // E.g. "attachment; filename=\"report.pdf\""; a name with quotes, backslashes or
            // non-ASCII letters leaves just "attachment".
            part.SetHeader("Content-Disposition", new Unparsed(disposition));
            // The content id is kept so that cid: references in the HTML still resolve.
            string cid = a.GetPropertyValue<string>(MsgPropertyTag.AttachContentId);
            if (!string.IsNullOrEmpty(cid))
                part.SetHeader("Content-ID", new MessageId(cid));
        }

        private static MimeEntity NewPart(MimeEntity parent)
        {
            // ToMime creates every child part here, linking it to its parent by setting Parent.
            MimeEntity part = new MimeEntity();
            part.Parent = parent;
            return part;
        }

        private static void SetText(MimeEntity entity, string mediaType, byte[] data, Encoding charset)
        {
            ContentType type = new ContentType(mediaType);
            // The parameter is the encoding's web name, e.g. "utf-8" or "windows-1252".
            type.Parameters.Add("charset", charset.WebName);
            SetBody(entity, type, data);
        }

        private static void SetBody(MimeEntity entity, ContentType type, byte[] data)
        {
            entity.ContentType = type;
            // Every body is base64, whatever its media type, wrapped into lines with a CRLF after
            // the last one.
            entity.ContentTransferEncoding = new ContentTransferEncoding(TransferEncoding.Base64);
            byte[] encoded = Encoding.ASCII.GetBytes(Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks) + "\r\n");
            entity.AppendBody(encoded, 0, encoded.Length);
        }

        private static string Decode(MimeEntity entity)
        {
            MemoryStream data = new MemoryStream();
            entity.GetContentStream().CopyTo(data);
            // The charset parameter is tried first, then the entity's default, then the library
            // default.
            Encoding charset = MimeSyntax.FindEncoding(entity.ContentType.CharSet) ?? entity.DefaultCharset ?? EncodingTools.Default;
            return charset.GetString(data.ToArray());
        }

        /// <summary>
        /// Content-Disposition has the parameter syntax of Content-Type, so it is read by the same
        /// parser, as the media type "disposition/TYPE"; null when it is missing or does not parse.
        /// </summary>
        private static ContentType GetDisposition(MimeEntity entity)
        {
            IHeader header = entity.GetHeader("Content-Disposition");
            if (header == null)
                return null;
            try
            {
                // E.g. "attachment; filename=a.pdf" is parsed as "disposition/attachment;
                // filename=a.pdf".
                return (ContentType)ContentType.Parse(new MimeParser("disposition/" + header.ToString().Trim()));
            }
            catch (MimeException)
            {
                return null;
            }
        }

        private static string GetFileName(MimeEntity entity)
        {
            ContentType disposition = GetDisposition(entity);
            string name = disposition == null ? null : disposition.Parameters["filename"];
            // The disposition's filename wins; an empty or missing one falls back to the
            // Content-Type name, which may be null.
            return string.IsNullOrEmpty(name) ? entity.ContentType.Parameters["name"] : name;
        }

        private static string HeaderText(MimeEntity entity, string name)
        {
            IHeader header = entity.GetHeader(name);
            return header == null ? null : header.ToString();
        }

        /// <summary>
        /// The first address of the header; from a header the address list parser left unparsed,
        /// the first address it starts with.
        /// </summary>
        private static MailAddress FirstAddress(MimeEntity entity, string name)
        {
            IHeader header = entity.GetHeader(name);
            MailAddressCollection addresses = header as MailAddressCollection;
            if (addresses != null)
            {
                // Returns the first address; an empty list gives null.
                foreach (MailAddress address in addresses)
                    return address;
                return null;
            }
            try
            {
                // Only the first address is parsed from the header text; a parse failure gives
                // null.
                return header == null ? null : new MailAddress(new MimeParser(header.ToString()));
            }
            catch (MimeException)
            {
                return null;
            }
        }

        private static MailAddressCollection ToCollection(MailAddress address)
        {
            MailAddressCollection addresses = new MailAddressCollection();
            addresses.Add(address);
            return addresses;
        }

        private static void SetAddress(MsgPropertyCollection p, MsgPropertyTag name, MsgPropertyTag email, MsgPropertyTag type, MailAddress address)
        {
            // An empty display name is replaced by the address.
            p.SetProperty(name, address.DisplayName.Length > 0 ? address.DisplayName : address.Address);
            p.SetProperty(email, address.Address);
            p.SetProperty(type, Smtp);
        }

        /// <summary>
        /// The SMTP address property, else the e-mail address when its type is SMTP; null when neither is there.
        /// </summary>
        private static string GetSmtpAddress(MsgPropertyCollection p, MsgPropertyTag? smtp, MsgPropertyTag type, MsgPropertyTag email)
        {
            // The sent-representing lookup passes no SMTP tag, so only its typed e-mail address is
            // tried.
            string address = smtp == null ? null : p.GetPropertyValue<string>(smtp.Value);
            if (string.IsNullOrEmpty(address) && string.Equals(p.GetPropertyValue<string>(type), Smtp, StringComparison.OrdinalIgnoreCase))
                address = p.GetPropertyValue<string>(email);
            return string.IsNullOrEmpty(address) ? null : address;
        }

        /// <summary>
        /// MAPI importance (0 low, 1 normal, 2 high) from the Importance header, else X-Priority.
        /// </summary>
        private static int GetImportance(MimeEntity mime)
        {
            string importance = (HeaderText(mime, "Importance") ?? "").Trim().ToLowerInvariant();
            if (importance == "high")
                return 2;
            if (importance == "low")
                return 0;
            string priority = (HeaderText(mime, "X-Priority") ?? "").Trim();
            // X-Priority is read only when Importance is absent or empty; any other Importance
            // value, such as "normal", gives 1. E.g. "1 (Highest)" gives 2, "3" gives 1 and "5"
            // gives 0.
            if (importance.Length == 0 && priority.Length > 0)
                return priority[0] == '1' || priority[0] == '2' ? 2 : priority[0] == '4' || priority[0] == '5' ? 0 : 1;
            return 1;
        }

        /// <summary>
        /// MAPI priority (-1 non-urgent, 0 normal, 1 urgent) from the Priority header, else from the importance.
        /// </summary>
        private static int GetPriority(MimeEntity mime, int importance)
        {
            switch ((HeaderText(mime, "Priority") ?? "").Trim().ToLowerInvariant())
            {
                case "urgent": return 1;
                case "non-urgent": return -1;
                case "normal": return 0;
                // Shifts importance down by one: 2 gives 1, 1 gives 0 and 0 gives -1.
                default: return importance - 1;
            }
        }

        private static string GetHeaderBlock(MimeEntity entity)
        {
            MemoryStream output = new MemoryStream();
            // Headers are encoded in order as they would appear in the message, then decoded with
            // the same default encoding.
            JoinableStringWriter writer = new JoinableStringWriter(output, EncodingTools.Default, entity.Options);
            foreach (MimeHeader header in entity.Headers)
                header.Encode(writer);
            writer.Flush();
            return EncodingTools.Default.GetString(output.ToArray());
        }

        /// <summary>
        /// Reads an RFC 5322 date such as "Tue, 22 Jul 2025 12:15:09 +0200 (CEST)" as UTC.
        /// </summary>
        private static bool TryParseDate(string text, out DateTime utc)
        {
            utc = DateTime.MinValue;
            if (text == null)
                return false;
            // Comments such as "(CEST)" are replaced by spaces before splitting.
            text = Regex.Replace(text, "\\([^)]*\\)", " ");
            // The day name is dropped by taking the text after the first comma; without a comma
            // the whole text is kept. The fields are day, month, year, time and zone.
            string[] f = text.Substring(text.IndexOf(',') + 1).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            DateTime local;
            // Seconds are optional with a four-digit year; a two-digit year requires them.
            if (f.Length < 4 || !DateTime.TryParseExact(f[0] + " " + f[1] + " " + f[2] + " " + f[3], new[] { "d MMM yyyy H:m:s", "d MMM yyyy H:m", "d MMM yy H:m:s" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out local))
                return false;
            TimeSpan offset = TimeSpan.Zero;
            // A missing zone counts as GMT.
            string zone = f.Length > 4 ? f[4] : "GMT";
            int hhmm;
            if (zone.Length == 5 && (zone[0] == '+' || zone[0] == '-') && int.TryParse(zone.Substring(1), NumberStyles.None, CultureInfo.InvariantCulture, out hhmm))
            {
                // E.g. "+0200" gives hhmm 200, so 2 hours 0 minutes; "-0530" gives minus 5 hours
                // 30 minutes.
                offset = new TimeSpan(hhmm / 100, hhmm % 100, 0);
                if (zone[0] == '-')
                    offset = offset.Negate();
            }
            else
            {
                try
                {
                    offset = StringHelper.GetTimeZoneOffset(zone);
                }
                catch (HeaderFormatException)
                {
                    // an unknown zone name counts as UTC (RFC 5322 4.3)
                }
            }
            // UTC is the local time minus the offset, e.g. 12:15:09 at +0200 gives 10:15:09.
            utc = DateTime.SpecifyKind(local - offset, DateTimeKind.Utc);
            return true;
        }
    }
}
