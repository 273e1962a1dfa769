using System.Text;

namespace qbmws
{
    /// <summary>The character formatting of a run of text.</summary>
    internal class CharacterStyle : CssInfo
    {
        /// <summary>Bold, italic, underline and the other flags.</summary>
        internal TextDecoration Decoration;

        /// <summary>The font, or <c>null</c> for the default one.</summary>
        internal FontCss Font;

        /// <summary>The font size.</summary>
        internal FontSize Size;

        /// <summary>The text colour, or <c>null</c> for the default one.</summary>
        internal StyleColourValue Colour;

        /// <summary>The background colour, or <c>null</c> for none.</summary>
        internal StyleColourValue Background;

        /// <summary>1 for superscript, -1 for subscript, 0 for neither.</summary>
        internal int Script;

        /// <summary>Initializes a new instance of the <see cref="CharacterStyle"/> class with plain formatting.</summary>
        /// <param name="controlWordInfo">The control word info.</param>
        internal CharacterStyle(ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
            Decoration = new TextDecoration(controlWordInfo);
            Size = new FontSize(controlWordInfo);
        }

        /// <summary>Gets a copy that can be changed without changing this one.</summary>
        internal CharacterStyle Clone()
        {
            var copy = (CharacterStyle)MemberwiseClone();
            var d = Decoration;
            copy.Decoration = new TextDecoration(WordInfo) { Bold = d.Bold, Italic = d.Italic, Underline = d.Underline, StrikeOut = d.StrikeOut, SmallCaps = d.SmallCaps, Hidden = d.Hidden };
            return copy;
        }

        /// <summary>Gets the CSS declarations of this formatting.</summary>
        internal override string ToStyle()
        {
            var sb = new StringBuilder();
            if (Font != null)
            {
                sb.Append(new StyleFontValue { FamilyName = Font.Name, GenericFamily = Font.Generic }.ToCss());
            }

            sb.Append(Size.ToCss(Script != 0));
            if (Script != 0)
            {
                sb.Append(Script > 0 ? "vertical-align:super;" : "vertical-align:sub;");
            }

            if (Colour != null)
            {
                sb.Append("color:#").Append(Colour.ToHexValue());
            }

            if (Background != null)
            {
                sb.Append("background-color:#").Append(Background.ToHexValue());
            }

            var d = Decoration;
            if (d.Bold) sb.Append("font-weight:bold;");
            if (d.Italic) sb.Append("font-style:italic;");
            if (d.Underline || d.StrikeOut) sb.Append("text-decoration:").Append(d.Underline && d.StrikeOut ? "underline line-through;" : d.Underline ? "underline;" : "line-through;");
            if (d.SmallCaps) sb.Append("font-variant:small-caps;");
            if (d.Hidden) sb.Append("display:none;");
            return sb.ToString();
        }

        /// <summary>Determines whether the specified object is a formatting equal to this one.</summary>
        public override bool Equals(object o)
        {
            var that = o as CharacterStyle;
            return that != null && Decoration.Equals(that.Decoration) && Equals(Font, that.Font) && Size.Equals(that.Size)
                && Colour == that.Colour && Background == that.Background && Script == that.Script;
        }

        /// <summary>Returns a hash code for this instance.</summary>
        public override int GetHashCode()
        {
            return Decoration.GetHashCode() ^ Size.GetHashCode() ^ Script;
        }
    }
}
