using System.Diagnostics.CodeAnalysis;

namespace qbmws
{
    /// <summary>Base class of some classes containing CSS related information used by a RTF control word.</summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Too complicated to avoid.")]
    internal abstract class CssInfo
    {
        /// <summary>A reference to all control words.</summary>
        public readonly ControlWordInfo WordInfo;

        /// <summary>Initializes a new instance of the <see cref="CssInfo"/> class.</summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        public CssInfo(ControlWordInfo controlWordInfo)
        {
            // Assigned only here. Because it is readonly, the field cannot be reassigned after
            // construction.
            WordInfo = controlWordInfo;
        }

        /// <summary>Gets the CSS declarations of this information, for a style attribute.</summary>
        internal virtual string ToStyle()
        {
            return string.Empty;
        }
    }
}
