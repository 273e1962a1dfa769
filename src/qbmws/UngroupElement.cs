namespace qbmws
{
    /// <summary>
    /// Base class of tree elements other than groups, i.e. derived classes
    /// cannot have children.
    /// </summary>
    internal abstract class UngroupElement : ElementBase
    {
        /// <summary>
        /// Holds no state of its own and only passes the control word info on to ElementBase.
        /// </summary>
        public UngroupElement(ControlWordInfo controlWordInfo)
            : base(controlWordInfo)
        {
        }

        /// <summary>
        /// Gets a deep copy of this element, without parent or children, but including all data objects.
        /// </summary>
        /// <returns>A copy of this element without parent or children.</returns>
        public override ElementBase CloneElement()
        {
            // Shallow copy suffices as long as we don't have reference types.
            return (ElementBase)MemberwiseClone();
        }
    }
}
