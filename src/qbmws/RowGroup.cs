using System.Collections.Generic;

namespace qbmws
{
    /// <summary>A table row: its children are its cells (<see cref="CellGroup"/>).</summary>
    internal class RowGroup : GroupElement
    {
        private CellElement next;
        private int right;
        private bool inherited;
        private bool closed;

        /// <summary>The settings of the row's cells, in order (from \cellx and the cell words before each).</summary>
        internal List<CellElement> Cells;

        /// <summary>Initializes a new instance of the <see cref="RowGroup"/> class.</summary>
        /// <param name="state">The parser state.</param>
        /// <param name="cells">The cell settings of the row before, kept until the row defines its own.</param>
        internal RowGroup(RtfTreeReader state, List<CellElement> cells)
            : base(state.Info, null)
        {
            Cells = cells;
            inherited = true;
        }

        /// <summary>Gets the tag used for this element.</summary>
        public override string TagName
        {
            get { return "tr"; }
        }

        /// <summary>Gets the table of this row.</summary>
        internal TableGroup Table
        {
            get { return (TableGroup)Parent; }
        }

        /// <summary>Ends the current cell (\cell): the next content starts a new one.</summary>
        internal void EndCell()
        {
            closed = true;
        }

        /// <summary>Gets the cell content goes to: with <paramref name="open"/>, a new cell after an ended one.</summary>
        internal CellGroup Cell(bool open)
        {
            if (ChildCount == 0 || (open && closed))
            {
                AddChild(new CellGroup(WordInfo));
                closed = false;
            }

            return (CellGroup)LastChild;
        }

        /// <summary>Handles the words that define the row's cells.</summary>
        internal override bool HandleControlWord(string controlWord)
        {
            string name;
            int value;
            ControlWordParser.Split(controlWord, out name, out value);
            if (name == "cellx")
            {
                // Boundaries grow within one definition: a smaller one starts the definition again
                // (writers repeat it before \row).
                if (inherited || Cells == null || value <= right)
                {
                    Cells = new List<CellElement>();
                    right = 0;
                    inherited = false;
                }

                var cell = Next();
                next = null;
                cell.ExplicitWidth = (value - right) / 20.0;
                right = value;
                Cells.Add(cell);
            }
            else if (name == "clvertalc")
            {
                Next().VerticalAlignMiddle = true;
            }
            else if (name == "clvertalb")
            {
                Next().VerticalAlignBottom = true;
            }
            else if (name == "brdrw")
            {
                Next().BorderWidth = value;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>Serializes the row; a row whose cells are all empty gives nothing.</summary>
        internal override string ToHtml()
        {
            string html = base.ToHtml();
            return html == "<tr></tr>" ? string.Empty : html;
        }

        private CellElement Next()
        {
            return next ?? (next = new CellElement(WordInfo, this));
        }
    }
}
