using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace qbmws
{
    /// <summary>Holds the current cell settings.</summary>
    internal partial class CellElement : CssElement
    {
        private int borderWidth;

        /// <summary>The cluster (resizable group) which represents the current table.</summary>
        internal TableGroup Table { get { return ContentGroup.Table; } }

        /// <summary>The group which holds the cell's content.</summary>
        internal RowGroup ContentGroup { get; private set; }

        /// <summary>Gets or sets a value indicating whether this cell shall be rendered as white space (<c>"\clcbpatraw"</c>).</summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly")]
        internal bool IsWhiteSpace { get; set; }

        /// <summary>Gets or sets a value indicating whether the text of the cell is vertically aligned in the middle.</summary>
        internal bool VerticalAlignMiddle { get; set; }

        /// <summary>Gets or sets a value indicating whether the cell contents are vertically aligned at the bottom cell margin.</summary>
        internal bool VerticalAlignBottom { get; set; }

        /// <summary>Gets or sets a value indicating whether text in a cell should be read vertically from top to bottom.</summary>
        internal bool TextTopToBottom { get; set; }

        /// <summary>Gets or sets a value indicating whether a border width has been set for this cell.</summary>
        internal bool HasBorder { get; set; }

        /// <summary>Gets or sets the border width [RTF TWIP].</summary>
        internal int BorderWidth
        {
            get { return borderWidth; }
            // Setting any width, 0 included, marks the cell as having a border. Only assigning
            // HasBorder directly clears it.
            set { HasBorder = true; borderWidth = value; }
        }

        /// <summary>The zero-based column index of the first merged cell.</summary>
        public int FirstMergedColumn { get; set; }

        /// <summary>The zero-based column index of the last merged cell.</summary>
        public int LastMergedColumn { get; set; }

        /// <summary>Gets or sets the explicit width; negative values are ignored.</summary>
        public double ExplicitWidth { get { return explicitWidth; } set { if (value >= 0) explicitWidth = value; } }

        /// <summary>Initializes a new instance of the <see cref="CellElement"/> class.</summary>
        /// <param name="controlWordInfo">The control word info.</param>
        /// <param name="row">The row group.</param>
        public CellElement(ControlWordInfo controlWordInfo, RowGroup row)
            : base(controlWordInfo)
        {
            ContentGroup = row;
        }

        /// <summary>Gets or sets this cell's final width.</summary>
        public double FinalWidth { get; set; }

        /// <summary>Gets or sets a value indicating whether the explicit width is used.</summary>
        public bool UseExplicitWidth { get; set; }

        /// <summary>Gets or sets the general width unit.</summary>
        public string WidthUnit { get; set; }

        /// <summary>
        /// -1 means "not set". The setter rejects negative values, so once a width is set it can
        /// never return to unset.
        /// </summary>
        private double explicitWidth = -1;

        /// <summary>Serializes this element subset to HTML.</summary>
        /// <returns>The serialized HTML string representing this element and its children.</returns>
        internal override string ToHtml()
        {
            StringBuilder sb = new System.Text.StringBuilder();
            // These defaults are always written. The specific border style is appended after them,
            // so any property it repeats overrides them, because CSS applies the later
            // declaration.
            sb.Append("border-style:solid; padding: 1pt; border-color:black; border-width:1pt;");

            if (HasBorder)
            {
                sb.Append(WordInfo.BorderWidthCss(BorderWidth));
            }

            // The explicit width is used when it is requested, or when no final width was computed
            // (0), and only if one was set. For example, FinalWidth 0 and ExplicitWidth 50 give
            // "width:50pt;". If no explicit width was set, FinalWidth is written with WidthUnit
            // even when it is 0.
            if ((UseExplicitWidth || FinalWidth == 0) && ExplicitWidth >= 0)
            {
                StringBuilderExtensions.AppendFormatInvariant(sb, "width:{0}pt;", ExplicitWidth);
            }
            else
            {
                StringBuilderExtensions.AppendFormatInvariant(sb, "width:{0}{1}", FinalWidth, WidthUnit);
            }

            return sb.ToString();
        }
    }
}
