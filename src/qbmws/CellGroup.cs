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
        public override string udgxx
        {
            get { return "td"; }
        }

        /// <summary>Gets the row of this cell.</summary>
        internal RowGroup bcrgk
        {
            get { return (RowGroup)vkaaa; }
        }

        /// <summary>Serializes the cell; a cell that got no paragraph gives nothing.</summary>
        internal override string ToHtml()
        {
            return eiprh == 0 ? string.Empty : base.ToHtml();
        }

        /// <summary>Gets the attributes of the start tag from the cell's settings.</summary>
        protected override string Attributes()
        {
            var row = bcrgk;
            for (int i = 0; i < row.eiprh; i++)
            {
                if (row[i] == this && row.zvbhi != null && i < row.zvbhi.Count)
                {
                    var cell = row.zvbhi[i];
                    string align = cell.VerticalAlignMiddle ? " valign=\"middle\"" : cell.VerticalAlignBottom ? " valign=\"bottom\"" : string.Empty;
                    return " style=\"" + cell.ToHtml() + "\"" + align;
                }
            }

            return string.Empty;
        }
    }
}
