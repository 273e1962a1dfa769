/*
 * Declares plain data structs: four ints, a string with an enabled switch, and a union whose three
 * array fields share offset zero.
 */
namespace qbmws
{
    internal struct Int32Quad
    {
        public int First;
        public int Second;
        public int Third;
        public int Fourth;
    }

    internal struct StringOption
    {
        public string Value;
        public bool Enabled;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    internal struct ArrayUnion
    {
        /// <summary>
        /// All three fields occupy one reference slot, so writing one field replaces what the
        /// others return.
        /// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte[] Bytes;

        [System.Runtime.InteropServices.FieldOffset(0)]
        public ulong[] UInt64s;

        [System.Runtime.InteropServices.FieldOffset(0)]
        public uint[] UInt32s;
    }
}
