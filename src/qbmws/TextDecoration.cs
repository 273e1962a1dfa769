namespace qbmws
{
    /// <summary>Text decoration information from RTF control words.</summary>
    internal class TextDecoration : CssInfo
    {
        /// <summary>Initializes a new instance of the <see cref="TextDecoration"/> class.</summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        internal TextDecoration(ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
        }

        /// <summary>Line-over (overline) feature.</summary>
        public bool Overline { get; set; }

        /// <summary>Line-through feature.</summary>
        public bool LineThrough { get; set; }

        /// <summary>Underline feature.</summary>
        public bool Underline { get; set; }

        /// <summary>Bold feature.</summary>
        public bool Bold { get; set; }

        /// <summary>Italic feature.</summary>
        public bool Italic { get; set; }

        /// <summary>Strike out feature.</summary>
        public bool StrikeOut { get; set; }

        /// <summary>Small capital feature.</summary>
        public bool SmallCaps { get; set; }

        /// <summary>Hidden feature.</summary>
        public bool Hidden { get; set; }

        /// <summary>Emboss feature.</summary>
        public bool Emboss { get; set; }

        /// <summary>Shadow feature.</summary>
        public bool Shadow { get; set; }

        /// <summary>Defines the line style for underlined text.</summary>
        internal enum UnderlineStyle
        {
            /// <summary>Use singleline style.</summary>
            Single = 0,

            /// <summary>Use dotted style.</summary>
            Dotted = 1,

            /// <summary>Use bold style.</summary>
            Bold = 2,

            /// <summary>No use (CSS cannot display it).</summary>
            NotSupported1 = 3,

            /// <summary>No use (CSS cannot display it).</summary>
            NotSupported2 = 4,

            /// <summary>Use dashed style.</summary>
            Dashed = 5,

            /// <summary>Use double style.</summary>
            Double = 6,

            /// <summary>Use wave style.</summary>
            Wave = 7,

            /// <summary>Doubleline style (Word specific?). (Not the \uldb control word!)</summary>
            DoubleLine = 8
        }

        /// <summary>Determines whether the specified <see cref="System.Object">Object</see> is equal to the current <see cref="System.Object">Object</see>.</summary>
        /// <param name="o">The <see cref="System.Object">Object</see> to compare with the current <see cref="System.Object">Object</see>.</param>
        /// <returns><c>true</c> if the specified Object is equal to the current Object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object o)
        {
            var that = o as TextDecoration;
            // A null value or another type is never equal.
            if (that == null)
            {
                return false;
            }

            // All ten flags take part. A new flag must be added both here and in GetHashCode so
            // that equal objects keep equal hashes.
            return Overline == that.Overline && LineThrough == that.LineThrough && Underline == that.Underline && Bold == that.Bold && Italic == that.Italic && StrikeOut == that.StrikeOut && SmallCaps == that.SmallCaps && Hidden == that.Hidden && Emboss == that.Emboss && Shadow == that.Shadow;
        }

        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Bool hash codes are 1 or 0, so XOR yields only whether the number of set flags is
            // odd. For example, Bold alone and Italic alone both hash to 1, and Bold with Italic
            // hashes to 0.
            return Overline.GetHashCode() ^ LineThrough.GetHashCode() ^ Underline.GetHashCode() ^ Bold.GetHashCode() ^ Italic.GetHashCode() ^ StrikeOut.GetHashCode() ^ SmallCaps.GetHashCode() ^ Hidden.GetHashCode() ^ Emboss.GetHashCode() ^ Shadow.GetHashCode();
        }
    }
}
