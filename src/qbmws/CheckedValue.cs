namespace qbmws
{
    /// <summary>
    /// One value kept in a <see cref="CheckedList{T0}"/>.
    /// </summary>
    internal class CheckedValue
    {
        public object Value;
    }
}
