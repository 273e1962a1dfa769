using System;
using System.Diagnostics.CodeAnalysis;

namespace qbmws
{
    /// <summary>Attribute element; like all ungrouped elements, it cannot have children.</summary>
    internal class AttributeElement : UngroupElement
    {
        /// <summary>Initializes a new instance of the <see cref="AttributeElement"/> class.</summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed and its parameter.</param>
        public AttributeElement(ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
        }

        /// <summary>Serializes this element subset to HTML.</summary>
        /// <returns>The serialized HTML string representing this element and its children.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength", Justification = "May be replaced by some output.")]
        internal override string ToHtml()
        {
            // This element contributes no markup of its own, but it still keeps its place in the
            // element tree.
            return string.Empty;
        }
    }
}
