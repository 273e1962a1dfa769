using System.IO;
using Rebex.OutlookMessages;

namespace qbmws
{
    /// <summary>
    /// An attachment of an Outlook message: its properties hold the data, or the embedded message,
    /// with the names, MIME type and content id.
    /// </summary>
    internal class MsgAttachment
    {
        private const int ByValue = 1;
        private const int EmbeddedMessage = 5;

        private readonly MsgPropertyCollection properties;

        /// <summary>
        /// An attachment whose properties are read afterwards.
        /// </summary>
        internal MsgAttachment(MsgMessage owner)
        {
            properties = new MsgPropertyCollection(owner);
        }

        internal MsgAttachment(MsgMessage owner, MsgMessage message, int number, string fileName)
            : this(owner)
        {
            SetNumberAndName(number, fileName);
            properties.SetProperty(MsgPropertyTag.AttachMethod, EmbeddedMessage);
            properties.Add(new MsgProperty(properties, MsgPropertyTag.AttachDataObject, MsgPropertyType.Object, message));
            properties.SetProperty(MsgPropertyTag.RenderingPosition, -1);
        }

        internal MsgAttachment(MsgMessage owner, Stream stream, int number, string name, string mediaType)
            : this(owner, stream, number, name, mediaType, null, null, null)
        {
        }

        internal MsgAttachment(MsgMessage owner, Stream stream, int number, string name, string mediaType, string contentId, string depth, string renderingIdentifier)
            : this(owner, stream, number, name, mediaType, contentId, depth, renderingIdentifier, null)
        {
        }

        /// <summary>
        /// An attachment holding the stream's data. The rendering identifier stands in for a
        /// missing content id; a rendering placement that is not a number leaves the position
        /// unset (-1).
        /// </summary>
        internal MsgAttachment(MsgMessage owner, Stream stream, int number, string name, string mediaType, string contentId, string depth, string renderingIdentifier, string renderingPlacement)
            : this(owner)
        {
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            SetNumberAndName(number, name);
            properties.SetProperty(MsgPropertyTag.AttachMethod, ByValue);
            properties.SetProperty(MsgPropertyTag.AttachDataBinary, data.ToArray());
            properties.SetProperty<string>(MsgPropertyTag.AttachMimeTag, mediaType);
            properties.SetProperty<string>(MsgPropertyTag.AttachContentId, contentId ?? renderingIdentifier);
            int position;
            properties.SetProperty(MsgPropertyTag.RenderingPosition, renderingPlacement != null && Invariant.TryParseInt32(renderingPlacement, out position) ? position : -1);
        }

        public MsgPropertyCollection Properties
        {
            get { return properties; }
        }

        private void SetNumberAndName(int number, string name)
        {
            properties.SetProperty(MsgPropertyTag.AttachNumber, number);
            properties.SetProperty<string>(MsgPropertyTag.DisplayName, name);
            properties.SetProperty<string>(MsgPropertyTag.AttachLongFilename, name);
            properties.SetProperty<string>(MsgPropertyTag.AttachFilename, name);
            string extension = name == null ? null : Path.GetExtension(name);
            properties.SetProperty<string>(MsgPropertyTag.AttachExtension, string.IsNullOrEmpty(extension) ? null : extension);
        }
    }
}
