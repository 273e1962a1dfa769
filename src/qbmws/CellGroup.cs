namespace qbmws
{
    /// <summary>A table cell: its children are its paragraphs.</summary>
    internal class CellGroup : GroupElement
    {
        /// <summary>Initializes a new instance of the <see cref="CellGroup"/> class.</summary>
        /// <param name="controlWordInfo">The control word info.</param>
        internal CellGroup(ControlWordInfo controlWordInfo)
            : base(controlWordInfo, null)
        {
        }

        /// <summary>Gets the tag used for this element.</summary>
        public override string TagName
        {
            get { return "td"; }
        }

        /// <summary>Gets the row of this cell.</summary>
        internal RowGroup Row
        {
            get { return (RowGroup)Parent; }
        }

        /// <summary>Serializes the cell; a cell that got no paragraph gives nothing.</summary>
        internal override string ToHtml()
        {
            return ChildCount == 0 ? string.Empty : base.ToHtml();
        }

        /// <summary>Gets the attributes of the start tag from the cell's settings.</summary>
        protected override string Attributes()
        {
            var row = Row;
            for (int i = 0; i < row.ChildCount; i++)
            {
                if (row[i] == this && row.Cells != null && i < row.Cells.Count)
                {
                    var cell = row.Cells[i];
                    string align = cell.VerticalAlignMiddle ? " valign=\"middle\"" : cell.VerticalAlignBottom ? " valign=\"bottom\"" : string.Empty;
                    return " style=\"" + cell.ToHtml() + "\"" + align;
                }
            }

            return string.Empty;
        }
    }
}
