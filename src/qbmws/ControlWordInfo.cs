namespace qbmws
{
    /// <summary>
    /// What the elements of the converted tree know of the RTF reader: the parser state, the character
    /// formatting in force, and the code page and tables through it.
    /// </summary>
    internal sealed class ControlWordInfo
    {
        /// <summary>The parser state of the document.</summary>
        internal readonly RtfTreeReader State;

        /// <summary>Initializes a new instance of the <see cref="ControlWordInfo"/> class.</summary>
        /// <param name="state">The parser state of the document.</param>
        internal ControlWordInfo(RtfTreeReader state)
        {
            State = state;
        }

        /// <summary>Gets a copy of the character formatting in force.</summary>
        internal CharacterStyle CurrentStyle
        {
            get { return State.Style.Clone(); }
        }

        /// <summary>Gets the CSS border width for an RTF border width [twips].</summary>
        internal string BorderWidthCss(int width)
        {
            return Invariant.Format("border-width:{0}pt;", width / 20.0);
        }
    }
}
