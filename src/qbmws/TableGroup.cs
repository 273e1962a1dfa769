namespace qbmws
{
    /// <summary>A table: its children are its rows.</summary>
    internal class TableGroup : GroupElement
    {
        /// <summary>Initializes a new instance of the <see cref="TableGroup"/> class with its first row.</summary>
        /// <param name="state">The parser state.</param>
        /// <param name="container">The group the table is placed in.</param>
        internal TableGroup(RtfTreeReader state, GroupElement container)
            : base(state.Info, null)
        {
            AddChild(new RowGroup(state, null));
        }

        /// <summary>Gets the tag used for this element.</summary>
        public override string TagName
        {
            get { return "table"; }
        }

        /// <summary>Passes the control word to the current (last) row.</summary>
        internal override bool HandleControlWord(string controlWord)
        {
            return LastChild.HandleControlWord(controlWord);
        }

        /// <summary>Gets the attributes of the start tag.</summary>
        protected override string Attributes()
        {
            return " style=\"" + new TableElement(WordInfo).ToHtml() + "\"";
        }
    }
}
