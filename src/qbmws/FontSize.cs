namespace qbmws
{
    /// <summary>Represents the RTF font size.</summary>
    internal class FontSize : CssInfo
    {
        int size;

        /// <summary>Initializes a new instance of the <see cref="FontSize"/> class.</summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        internal FontSize(ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
            // -1 is the "not set" marker that ToCss checks for.
            size = -1;
        }

        /// <summary>Initializes a new instance of the <see cref="FontSize"/> class.</summary>
        /// <param name="value">The value.</param>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        internal FontSize(int value, ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
            // Zero and negative sizes are stored as -1 so they count as unset. The Size setter
            // does no such normalizing.
            if (value <= 0)
            {
                size = -1;
            }
            else
            {
                size = value;
            }
        }

        /// <summary>Gets or sets the font size. (A value of -1 means FontSize has not been explicitly set.)</summary>
        internal int Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>Returns the FontSize as CSS string.</summary>
        /// <returns>A CSS-string which can be appended to another CSS string.</returns>
        internal string ToCss()
        {
            return ToCss(false);
        }

        /// <summary>
        /// Gets the font size CSS string.
        /// </summary>
        /// <param name="isScript">if set to <c>true</c>, the size is reduced for subscript or superscript text.</param>
        /// <returns>A CSS string that represents the font size.</returns>
        internal string ToCss(bool isScript)
        {
            // The default of 12 is used only for script text, because an unset size without script
            // returns early.
            double fontSize = (Size == -1) ? 12 : Size;
            if (Size == -1 && !isScript)
            {
                // An unset size emits no font-size at all, so the surrounding style applies.
                return string.Empty;
            }
            else if (isScript)
            {
                // Script text is 60% of the size, rounded to one decimal. For example, 12 gives
                // 7.2, 11 gives 6.6, and an unset size gives 7.2.
                fontSize = System.Math.Round(fontSize *= 0.6, 1);
            }

            return Invariant.Format("font-size:{0}pt;", fontSize);
        }

        /// <summary>Determines whether the specified <see cref="System.Object">Object</see> is equal to the current <see cref="System.Object">Object</see>.</summary>
        /// <param name="o">The <see cref="System.Object">Object</see> to compare with the current <see cref="System.Object">Object</see>.</param>
        /// <returns><c>true</c> if the specified Object is equal to the current Object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object o)
        {
            bool rv = false;
            FontSize that = o as FontSize;
            if (that != null)
            {
                // Two unset sizes (-1) compare equal.
                if (Size == that.Size)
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
            // Uses only Size, matching Equals.
            return Size.GetHashCode();
        }
    }
}
