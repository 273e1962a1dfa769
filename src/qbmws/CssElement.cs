namespace qbmws
{
    /// <summary>Base class of the elements that contribute CSS declarations (tables and cells).</summary>
    internal abstract class CssElement : UngroupElement
    {
        /// <summary>Initializes a new instance of the <see cref="CssElement"/> class.</summary>
        /// <param name="controlWordInfo">The control word info.</param>
        protected CssElement(ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
        }

        /// <summary>Gets the CSS declarations of this element.</summary>
        internal abstract string ToCss();

        /// <summary>Serializes this element to HTML: its CSS declarations.</summary>
        internal override string ToHtml()
        {
            return ToCss();
        }
    }
}
