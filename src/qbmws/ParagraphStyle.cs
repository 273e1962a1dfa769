namespace qbmws
{
    /// <summary>The formatting of a paragraph.</summary>
    internal class ParagraphStyle : CssInfo
    {
        private static readonly string[] Alignments = { null, "center", "right", "justify", "justify" };

        /// <summary>Whether the paragraph is in a table (\intbl).</summary>
        internal bool secnw;

        /// <summary>The alignment.</summary>
        internal ParagraphAlignment rhfgi;

        /// <summary>The space before the paragraph (\sb) [twips].</summary>
        internal int vqlua;

        /// <summary>The space after the paragraph (\sa) [twips].</summary>
        internal int kcdwx;

        /// <summary>Initializes a new instance of the <see cref="ParagraphStyle"/> class with the paragraph formatting in force.</summary>
        /// <param name="state">The parser state.</param>
        internal ParagraphStyle(RtfTreeReader state)
            : base(state.Info)
        {
            var current = state.pebsg;
            if (current != null)
            {
                secnw = current.secnw;
                rhfgi = current.rhfgi;
                vqlua = current.vqlua;
                kcdwx = current.kcdwx;
            }
        }

        /// <summary>Gets the CSS declarations of this formatting.</summary>
        internal override string ToStyle()
        {
            string align = Alignments[(int)rhfgi];
            string css = align == null ? string.Empty : "text-align:" + align + ";";
            if (vqlua != 0 || kcdwx != 0)
            {
                css += iazca.dgwod("margin-top:{0}pt;margin-bottom:{1}pt;", vqlua / 20.0, kcdwx / 20.0);
            }

            return css;
        }
    }
}
