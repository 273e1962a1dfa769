namespace qbmws
{
    /// <summary>
    /// Represents the a font entry from the font table.
    /// </summary>
    internal class FontEntry : CssInfo
    {
        /// <summary>
        /// Stays null when the first constructor is used.
        /// </summary>
        private string fontName;

        /// <summary>
        /// Defaults to 0 when not assigned.
        /// </summary>
        private int charSet;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontEntry"/> class.
        /// </summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        internal FontEntry(ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
            fontName = null;
        }

        /// <summary>
        /// Gets or sets the font family name.
        /// </summary>
        public string FamilyName
        {
            get { return fontName; }
            set { fontName = value; }
        }

        /// <summary>Gets or sets the generic family of the font (\froman, \fswiss, ...).</summary>
        public StyleFontValue.GenericFontFamily Generic { get; set; }

        /// <summary>
        /// Gets or sets the character set.
        /// </summary>
        public int CharSet
        {
            get { return charSet; }
            set { charSet = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FontEntry"/> class.
        /// </summary>
        /// <param name="fontName">Name of the font.</param>
        /// <param name="charSet">The character set.</param>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        internal FontEntry(string fontName, int charSet, ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
            this.fontName = fontName;
            this.charSet = charSet;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object">Object</see> is equal to the current <see cref="System.Object">Object</see>.
        /// </summary>
        /// <param name="o">The <see cref="System.Object">Object</see> to compare with the current
        /// <see cref="System.Object">Object</see>.</param>
        /// <returns><c>true</c> if the specified Object is equal to the current
        /// Object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object o)
        {
            // If the names are the same, the charset must be the same, even for invalid RTF.
            bool rv = false;
            FontEntry that = o as FontEntry;
            // A null value or another type is never equal.
            if (that != null)
            {
                // Only the family name is compared, and the charset is ignored. String == is
                // ordinal and case-sensitive, so "Arial" and "arial" differ.
                if (FamilyName == that.FamilyName)
                {
                    rv = true;
                }
            }

            return rv;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // The first constructor leaves FamilyName null, which hashes to 0. Uses only the
            // name, matching Equals.
            return FamilyName == null ? 0 : FamilyName.GetHashCode();
        }
    }
}
