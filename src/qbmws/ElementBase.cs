namespace qbmws
{
    /// <summary>Base class of all elements in the converted element tree.</summary>
    internal abstract class ElementBase
    {
        /// <summary>A reference to all control words.</summary>
        public readonly ControlWordInfo WordInfo;

        /// <summary>Serializes this element subset to HTML.</summary>
        /// <returns>The serialized HTML string representing this element and its children.</returns>
        internal abstract string ToHtml();

        /// <summary>Initializes a new instance of the <see cref="ElementBase"/> class.</summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        public ElementBase(ControlWordInfo controlWordInfo)
        {
            // Assigned only in the constructor. MemberwiseClone copies fields as they are,
            // readonly ones included, so a clone from CloneElement carries the same WordInfo.
            WordInfo = controlWordInfo;
        }

        /// <summary>Gets a deep copy of this element, without parent or children, but including all data objects.</summary>
        /// <returns>A copy of this element without parent or children.</returns>
        public virtual ElementBase CloneElement()
        {
            // Shallow copy suffices as long as we don't have reference types.
            return (ElementBase)MemberwiseClone();
        }
    }
}
