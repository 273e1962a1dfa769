/*
 * Declares internal enums for result codes, states, MSG property types and bit sets. The
 * Flags-marked enums hold single bits, and some hold ready-made combinations. The rest list single
 * cases. Two are backed by byte and one by ushort, so their values fit in one or two bytes.
 * Several skip numbers, and a cast from any integer still yields a value of the enum, named or
 * not.
 */
namespace qbmws
{
    /// <summary>
    /// Backed by ushort, so values stop at 65535. Its 256 to 260 equal ResultCode.Code256 to
    /// Code260 by number, so a cast between the two enums keeps the matching name.
    /// </summary>
    internal enum ExtendedCode : ushort
    {
        None = 0,
        Code256 = 256,
        Code257 = 257,
        Code258 = 258,
        Code259 = 259,
        Code260 = 260,
    }

    internal enum TriState : byte
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    [System.Flags]
    internal enum FeatureFlags
    {
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        Flag32 = 32,
    }

    internal enum Category
    {
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5,
    }

    /// <summary>
    /// Each Multiple kind is its single kind plus 4096 (0x1000): MultipleInteger16 is 4096 + 2, and
    /// MultipleBinary is 4096 + 258. Clearing that bit with value &amp; ~0x1000 turns any Multiple
    /// member back into its single kind.
    /// </summary>
    internal enum MsgPropertyType
    {
        Unspecified = 0,
        Null = 1,
        Integer16 = 2,
        Integer32 = 3,
        Floating32 = 4,
        Floating64 = 5,
        Currency = 6,
        FloatingTime = 7,
        /// <summary>
        /// Numbering jumps from 7 to 10 and from 11 to 13, so 8, 9 and 12 have no member.
        /// </summary>
        ErrorCode = 10,
        Boolean = 11,
        Object = 13,
        Integer64 = 20,
        String8 = 30,
        String = 31,
        Time = 64,
        Guid = 72,
        ServerId = 251,
        Restriction = 253,
        RuleAction = 254,
        Binary = 258,
        MultipleInteger16 = 4098,
        MultipleInteger32 = 4099,
        MultipleFloating32 = 4100,
        MultipleFloating64 = 4101,
        MultipleCurrency = 4102,
        MultipleFloatingTime = 4103,
        MultipleInteger64 = 4116,
        MultipleString8 = 4126,
        MultipleString = 4127,
        MultipleTime = 4160,
        MultipleGuid = 4168,
        MultipleBinary = 4354,
    }

    internal enum FieldId
    {
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5,
        Value6 = 6,
        Value7 = 7,
        Value8 = 8,
        Value9 = 9,
        Value10 = 10,
        Value11 = 11,
        Value12 = 12,
        Value13 = 13,
        Value14 = 14,
        Value15 = 15,
        Value16 = 16,
        Value17 = 17,
        Value18 = 18,
        Value19 = 19,
        Value20 = 20,
    }

    [System.Flags]
    internal enum AccessFlags
    {
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag32 = 32,
        Flag512 = 512,
        Flag1024 = 1024,
        /// <summary>
        /// All is 1575 = 1 + 2 + 4 + 32 + 512 + 1024, the OR of every other member, so All.HasFlag
        /// of any single member is true.
        /// </summary>
        All = 1575,
    }

    internal enum Phase
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    [System.Flags]
    internal enum WriteFlags
    {
        None = 0,
        Flag1 = 1,
        /// <summary>
        /// Flag3 is 1|2 and Flag5 is 1|4. Both contain Flag1, so HasFlag(Flag1) is true for each,
        /// while 2 and 4 have no name of their own.
        /// </summary>
        Flag3 = 3,
        Flag5 = 5,
    }

    internal enum Stage
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
    }

    internal enum Status
    {
        /// <summary>
        /// Undefined is -1, below the rest, and 4 is skipped between Value3 and Value5.
        /// </summary>
        Undefined = -1,
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value5 = 5,
        Value6 = 6,
    }

    internal enum Role
    {
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
    }

    internal enum Direction
    {
        Value1 = 1,
        Value2 = 2,
    }

    internal enum Preference
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    internal enum Outcome
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    internal enum ResultCode
    {
        /// <summary>
        /// Apart from Code1, Code3 and Undefined, the codes sit in runs starting at multiples of
        /// 256. Integer division by 256 gives the run: 1283 / 256 = 5 and 1537 / 256 = 6.
        /// </summary>
        Code1 = 1,
        Code3 = 3,
        Code256 = 256,
        Code257 = 257,
        Code258 = 258,
        Code259 = 259,
        Code260 = 260,
        Code261 = 261,
        Code262 = 262,
        Code263 = 263,
        Code264 = 264,
        Code265 = 265,
        Code266 = 266,
        Code267 = 267,
        Code268 = 268,
        Code269 = 269,
        Code270 = 270,
        Code283 = 283,
        Code284 = 284,
        Code313 = 313,
        Code512 = 512,
        Code513 = 513,
        Code768 = 768,
        Code769 = 769,
        Code770 = 770,
        Code771 = 771,
        Code772 = 772,
        Code1024 = 1024,
        Code1025 = 1025,
        Code1026 = 1026,
        Code1027 = 1027,
        Code1028 = 1028,
        Code1029 = 1029,
        Code1030 = 1030,
        Code1031 = 1031,
        Code1032 = 1032,
        Code1033 = 1033,
        Code1280 = 1280,
        Code1281 = 1281,
        Code1282 = 1282,
        Code1283 = 1283,
        Code1284 = 1284,
        Code1285 = 1285,
        Code1286 = 1286,
        Code1537 = 1537,
        Code1538 = 1538,
        Code1539 = 1539,
        Code1540 = 1540,
        Code1542 = 1542,
        Code1543 = 1543,
        Code1544 = 1544,
        Code1545 = 1545,
        Code1546 = 1546,
        Code1547 = 1547,
        Code1548 = 1548,
        Code1549 = 1549,
        Code1550 = 1550,
        Code1551 = 1551,
        Code1552 = 1552,
        Code1554 = 1554,
        Code1555 = 1555,
        Code1556 = 1556,
        Code1557 = 1557,
        Undefined = -1,
    }

    /// <summary>
    /// Lacks the Flags attribute although its members are single bits, so ToString on a combination
    /// that is not itself a member prints the number.
    /// </summary>
    internal enum CapabilityFlags
    {
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        Flag32 = 32,
        Flag64 = 64,
        Flag128 = 128,
        Flag256 = 256,
        Flag512 = 512,
        Flag1024 = 1024,
        Flag2048 = 2048,
        Flag4096 = 4096,
        Flag8192 = 8192,
        Flag16384 = 16384,
        Flag32768 = 32768,
        Flag65536 = 65536,
        Flag131072 = 131072,
        /// <summary>
        /// Mask1 is 0xF000B0, covering Flag16, Flag32, Flag128 and bits 20 to 23. Mask2 is
        /// 0xF000038, covering Flag8, Flag16, Flag32 and bits 24 to 27. The two share only Flag16
        /// and Flag32.
        /// </summary>
        Mask1 = 15728816,
        Mask2 = 251658296,
        /// <summary>
        /// All is int.MaxValue, every bit except the sign bit, so it includes bits that no member
        /// names.
        /// </summary>
        All = 2147483647,
    }

    internal enum Grade
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
    }

    internal enum Format
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        /// <summary>
        /// 3 and 5 are skipped.
        /// </summary>
        Value4 = 4,
        Value6 = 6,
        Value7 = 7,
    }

    internal enum ByteKind : byte
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    internal enum Step
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
    }

    internal enum Condition
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5,
    }

    internal enum Choice
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    [System.Flags]
    internal enum SimpleFlags
    {
        None = 0,
        Flag1 = 1,
    }

    internal enum Variant
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
    }

    internal enum Layer
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
    }

    internal enum Option
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
    }

    internal enum Command
    {
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5,
        Value6 = 6,
        Value7 = 7,
        Value8 = 8,
        Value9 = 9,
        Value10 = 10,
        Value11 = 11,
        Value12 = 12,
        Value13 = 13,
        Value14 = 14,
        Value15 = 15,
        Value16 = 16,
        Value17 = 17,
        Value18 = 18,
        Value19 = 19,
        Value20 = 20,
        Value21 = 21,
        Value22 = 22,
        Value23 = 23,
        Value24 = 24,
        Value25 = 25,
        Value26 = 26,
        Value27 = 27,
    }

    /// <summary>
    /// Members are listed out of numeric order, but each is a distinct single bit, so the order in
    /// the source has no effect on the values.
    /// </summary>
    [System.Flags]
    internal enum AttributeFlags
    {
        Flag131072 = 131072,
        Flag32 = 32,
        Flag1024 = 1024,
        Flag16 = 16,
        Flag1 = 1,
        Flag65536 = 65536,
        Flag2097152 = 2097152,
        Flag524288 = 524288,
        Flag8 = 8,
        Flag512 = 512,
        Flag256 = 256,
        Flag64 = 64,
        Flag16384 = 16384,
        Flag8388608 = 8388608,
        Flag2 = 2,
        Flag4096 = 4096,
        Flag2048 = 2048,
        Flag268435456 = 268435456,
        Flag4 = 4,
        Flag8192 = 8192,
        Flag128 = 128,
        Flag32768 = 32768,
        Flag262144 = 262144,
    }

    internal enum Placement
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    internal enum ChannelKind
    {
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
    }

    internal enum Scope
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    [System.Flags]
    internal enum StyleFlags
    {
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        Flag32 = 32,
        Flag64 = 64,
        Flag128 = 128,
        Flag256 = 256,
        Flag512 = 512,
        Flag1024 = 1024,
        Flag32768 = 32768,
        /// <summary>
        /// The combined values are ORs of single flags: 33 = 32|1, 65 = 64|1, 97 = 64|32|1 and 193
        /// = 128|64|1. 1052 = 1024|16|8|4 is the only combination without Flag1.
        /// </summary>
        Combined33 = 33,
        Combined65 = 65,
        Combined97 = 97,
        Combined193 = 193,
        Combined1052 = 1052,
    }

    /// <summary>
    /// Has the same shape as SimpleFlags but is a separate type, so turning a value of one into the
    /// other needs a cast.
    /// </summary>
    [System.Flags]
    internal enum BasicFlags
    {
        None = 0,
        Flag1 = 1,
    }

    internal enum Severity
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
    }
}
