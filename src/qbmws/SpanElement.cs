using System.Net;

namespace qbmws
{
    /// <summary>A run of text with one character formatting (an HTML span).</summary>
    internal class SpanElement : GroupElement
    {
        private string text;

        /// <summary>Initializes a new instance of the <see cref="SpanElement"/> class.</summary>
        /// <param name="text">The text.</param>
        /// <param name="controlWordInfo">The control word info.</param>
        /// <param name="style">The character formatting of the text.</param>
        public SpanElement(string text, ControlWordInfo controlWordInfo, CharacterStyle style)
            : base(controlWordInfo, style)
        {
            this.text = text;
        }

        /// <summary>Gets the tag used for this element.</summary>
        public override string TagName
        {
            get { return "span"; }
        }

        /// <summary>Gets the text.</summary>
        internal string GetText()
        {
            return text;
        }

        /// <summary>Appends text.</summary>
        internal void AppendText(string more)
        {
            text += more;
        }

        /// <summary>Handles the character formatting words: they change the formatting in force, which the following text takes.</summary>
        internal override bool HandleControlWord(string controlWord)
        {
            string name;
            int value;
            bool on = !ControlWordParser.Split(controlWord, out name, out value) || value != 0;
            var style = State.Style;
            var decoration = style.Decoration;
            switch (name)
            {
                case "b": decoration.Bold = on; break;
                case "i": decoration.Italic = on; break;
                case "ul": case "uld": case "uldash": case "uldb": case "ulth": case "ulw": case "ulwave": decoration.Underline = on; break;
                case "ulnone": decoration.Underline = false; break;
                case "strike": case "striked": decoration.StrikeOut = on; break;
                case "scaps": decoration.SmallCaps = on; break;
                case "v": decoration.Hidden = on; break;
                case "f": style.Font = State.Font(value); break;
                case "fs": style.Size = new FontSize(value / 2, WordInfo); break;
                case "cf": style.Colour = State.Colour(value); break;
                case "cb": case "chcbpat": case "highlight": style.Background = State.Colour(value); break;
                case "super": style.Script = 1; break;
                case "sub": style.Script = -1; break;
                case "nosupersub": style.Script = 0; break;
                case "plain": State.Style = new CharacterStyle(WordInfo); break;
                default: return false;
            }

            return true;
        }

        /// <summary>Serializes this span to HTML.</summary>
        internal override string ToHtml()
        {
            if (text.Length == 0)
            {
                return string.Empty;
            }

            string html = WebUtility.HtmlEncode(text).Replace("\n", "<br>").Replace("\t", "&emsp;").Replace("  ", " &nbsp;");
            string attributes = Attributes();
            return attributes.Length == 0 ? html : "<span" + attributes + ">" + html + "</span>";
        }
    }
}
