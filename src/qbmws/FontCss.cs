namespace qbmws
{
    /// <summary>Contains all font related CSS information.</summary>
    internal class FontCss : CssInfo
    {
        string name;
        int charSet;

        /// <summary>Initializes a new instance of the <see cref="FontCss"/> class.</summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        internal FontCss(ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
            // No name and charset 0 until they are assigned.
            name = null;
            charSet = 0;
        }

        /// <summary>Initializes a new instance of the <see cref="FontCss"/> class.</summary>
        /// <param name="fontName">The name of the font entry.</param>
        /// <param name="charSet">The character set.</param>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        internal FontCss(string fontName, int charSet, ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
            name = fontName;
            this.charSet = charSet;
        }

        /// <summary>The font's name.</summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>Gets or sets the generic family of the font (\froman, \fswiss, ...).</summary>
        public StyleFontValue.GenericFontFamily Generic { get; set; }

        /// <summary>The charset (ISO-8859-x or SHIFT-JIS).</summary>
        public int CharSet
        {
            get { return charSet; }
            set { charSet = value; }
        }

        /// <summary>Determines whether the specified <see cref="System.Object">Object</see> is equal to the current <see cref="System.Object">Object</see>.</summary>
        /// <param name="o">The <see cref="System.Object">Object</see> to compare with the current <see cref="System.Object">Object</see>.</param>
        /// <returns><c>true</c> if the specified Object is equal to the current Object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object o)
        {
            // If the names are the same, the charset must be the same, even for invalid RTF.
            bool rv = false;
            FontCss that = o as FontCss;
            // A null value or another type is never equal.
            if (that != null)
            {
                // Only the name is compared. Two fonts with the same name and different charsets
                // count as equal. String == is ordinal, so "Arial" and "arial" differ.
                if (Name == that.Name)
                {
                    rv = true;
                }
            }

            return rv;
        }

        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The first constructor leaves Name null, which hashes to 0. Uses only Name,
            // matching Equals.
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
