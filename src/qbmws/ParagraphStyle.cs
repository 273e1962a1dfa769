namespace qbmws
{
    /// <summary>The formatting of a paragraph.</summary>
    internal class ParagraphStyle : CssInfo
    {
        private static readonly string[] Alignments = { null, "center", "right", "justify", "justify" };

        /// <summary>Whether the paragraph is in a table (\intbl).</summary>
        internal bool InTable;

        /// <summary>The alignment.</summary>
        internal ParagraphAlignment Alignment;

        /// <summary>The space before the paragraph (\sb) [twips].</summary>
        internal int SpaceBefore;

        /// <summary>The space after the paragraph (\sa) [twips].</summary>
        internal int SpaceAfter;

        /// <summary>Initializes a new instance of the <see cref="ParagraphStyle"/> class with the paragraph formatting in force.</summary>
        /// <param name="state">The parser state.</param>
        internal ParagraphStyle(RtfTreeReader state)
            : base(state.Info)
        {
            var current = state.ParagraphStyle;
            if (current != null)
            {
                InTable = current.InTable;
                Alignment = current.Alignment;
                SpaceBefore = current.SpaceBefore;
                SpaceAfter = current.SpaceAfter;
            }
        }

        /// <summary>Gets the CSS declarations of this formatting.</summary>
        internal override string ToStyle()
        {
            string align = Alignments[(int)Alignment];
            string css = align == null ? string.Empty : "text-align:" + align + ";";
            if (SpaceBefore != 0 || SpaceAfter != 0)
            {
                css += Invariant.Format("margin-top:{0}pt;margin-bottom:{1}pt;", SpaceBefore / 20.0, SpaceAfter / 20.0);
            }

            return css;
        }
    }
}
