/*
 * Holds the options used when a message is built. Each property only reads or writes its own
 * backing field. There is no validation, and no property changes another, so callers can set any
 * combination in any order.
 */
namespace qbmws
{
    /// <summary>
    /// Options for building a message. By default attachments and headers are included and the body
    /// format is Html with fallback Text. Unsent, Unicode and IsEmbedded start false.
    /// </summary>
    internal class MessageCreationFlags
    {
        private bool unsent;
        private bool includeAttachments;
        private bool includeHeaders;
        private bool unicode;
        /// <summary>
        /// The class never compares BodyFormat with FallbackBodyFormat. A fallback equal to the
        /// main format is accepted as it stands.
        /// </summary>
        private MsgBodyFormat bodyFormat;
        private MsgBodyFormat fallbackBodyFormat;
        private bool isEmbedded;

        public bool Unsent
        {
            get
            {
                return this.unsent;
            }
            set
            {
                this.unsent = value;
            }
        }

        public bool IncludeAttachments
        {
            get
            {
                return this.includeAttachments;
            }
            set
            {
                this.includeAttachments = value;
            }
        }

        public bool IncludeHeaders
        {
            get
            {
                return this.includeHeaders;
            }
            set
            {
                this.includeHeaders = value;
            }
        }

        public bool Unicode
        {
            get
            {
                return this.unicode;
            }
            set
            {
                this.unicode = value;
            }
        }

        public MsgBodyFormat BodyFormat
        {
            get
            {
                return this.bodyFormat;
            }
            set
            {
                this.bodyFormat = value;
            }
        }

        public MsgBodyFormat FallbackBodyFormat
        {
            get
            {
                return this.fallbackBodyFormat;
            }
            set
            {
                this.fallbackBodyFormat = value;
            }
        }

        /// <summary>
        /// This is internal while the other options are public, so only code in this assembly can
        /// mark the options as embedded.
        /// </summary>
        internal bool IsEmbedded
        {
            get
            {
                return this.isEmbedded;
            }
            set
            {
                this.isEmbedded = value;
            }
        }

        /// <summary>
        /// The constructor is internal, so instances are created inside the assembly. Anything that
        /// needs different defaults must set the properties after construction.
        /// </summary>
        internal MessageCreationFlags()
        {
            this.IncludeAttachments = true;
            this.IncludeHeaders = true;
            this.BodyFormat = MsgBodyFormat.Html;
            this.FallbackBodyFormat = MsgBodyFormat.Text;
        }
    }

}
