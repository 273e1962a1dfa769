using System;
using System.Collections.Generic;
using System.Text;

namespace qbmws
{
    /// <summary>
    /// Reads RTF into groups, control words and text for a derived class to build from. It reads the font
    /// and colour tables, decodes 8-bit text by the code page of the font in force (\fcharset) or of the
    /// document (\ansicpg), reads \u with its fallback characters, and leaves out destinations that are
    /// not document text.
    /// </summary>
    internal abstract class RtfReader
    {
        // Font charsets (\fcharset) and the code pages they stand for; the others use the document's.
        private static readonly int[] Charsets = { 77, 128, 129, 130, 134, 136, 161, 162, 163, 177, 178, 186, 204, 222, 238, 254, 255 };
        /// <summary>
        /// A parallel array to Charsets: the index of a charset there picks the code page at the
        /// same index here, so 128 at index 1 gives 932.
        /// </summary>
        private static readonly int[] CodePages = { 10000, 932, 949, 1361, 936, 950, 1253, 1254, 1258, 1255, 1256, 1257, 1251, 874, 1250, 437, 850 };

        // Control words and symbols that stand for text.
        private static readonly Dictionary<string, string> Symbols = new Dictionary<string, string>
        {
            { "tab", "\t" }, { "line", "\n" }, { "lquote", "\u2018" }, { "rquote", "\u2019" }, { "ldblquote", "\u201C" },
            { "rdblquote", "\u201D" }, { "bullet", "\u2022" }, { "endash", "\u2013" }, { "emdash", "\u2014" },
            { "enspace", "\u2002" }, { "emspace", "\u2003" }, { "~", "\u00A0" }, { "_", "\u2011" },
            { "\\", "\\" }, { "{", "{" }, { "}", "}" },
        };

        // Destinations (the first word of a group) whose content is not document text.
        private static readonly HashSet<string> Ignored = new HashSet<string>
        {
            "stylesheet", "info", "pict", "object", "header", "headerl", "headerr", "headerf", "footer", "footerl",
            "footerr", "footerf", "fldinst", "xe", "tc", "listtable", "listoverridetable", "revtbl", "rsidtbl",
        };

        private readonly byte[] data;
        /// <summary>
        /// Saved states of the enclosing groups; its count is the number of open braces.
        /// </summary>
        private readonly Stack<Group> groups = new Stack<Group>();
        /// <summary>
        /// Undecoded 8-bit bytes, gathered from raw text and \'hh escapes, so that a multibyte
        /// sequence split across escapes is decoded in one piece.
        /// </summary>
        private readonly List<byte> bytes = new List<byte>();
        /// <summary>
        /// Decoded text waiting for Flush.
        /// </summary>
        private readonly StringBuilder text = new StringBuilder();
        private Group group = new Group();
        /// <summary>
        /// The document encoding: 1252 until \ansicpg changes it, and the fallback for fonts with
        /// an unlisted charset.
        /// </summary>
        private Encoding ansi;
        private int pos;
        private int skip;
        private int defaultFont;
        /// <summary>
        /// The font table entry that \fcharset, the family words and the name text are written to.
        /// </summary>
        private FontEntry font;
        /// <summary>
        /// The red, green and blue values gathered for the next colour table entry, up to its ';'.
        /// </summary>
        private int[] colour = new int[3];
        private bool colourSet;

        /// <summary>The font table by font number.</summary>
        protected readonly Dictionary<int, FontEntry> Fonts = new Dictionary<int, FontEntry>();

        /// <summary>The colour table; <c>null</c> entries stand for the default colour.</summary>
        protected readonly List<StyleColourValue> Colours = new List<StyleColourValue>();

        static RtfReader()
        {
            // Without this provider, .NET Core has no code page encodings such as 1252 or 932.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>Initializes a new instance of the <see cref="RtfReader"/> class.</summary>
        /// <param name="rtf">The RTF document.</param>
        protected RtfReader(byte[] rtf)
        {
            data = rtf;
            group.Encoding = ansi = Encoding.GetEncoding(1252);
        }

        /// <summary>Gets or sets the control word info given to the font table entries.</summary>
        internal ControlWordInfo Info { get; set; }

        /// <summary>Called at the start of a group that is read.</summary>
        protected abstract void OnGroupStart();

        /// <summary>Called at the end of a group that is read.</summary>
        protected abstract void OnGroupEnd();

        /// <summary>Called for each control word of the document text.</summary>
        protected abstract void OnWord(string name, bool hasValue, int value);

        /// <summary>Called for each run of document text.</summary>
        protected abstract void OnText(string text);

        /// <summary>Gets a value indicating whether a destination marked with \* is read rather than left out.</summary>
        protected virtual bool Keeps(string destination)
        {
            // By default every group marked \* is left out.
            return false;
        }

        /// <summary>Reads the whole document.</summary>
        protected void Read()
        {
            while (pos < data.Length)
            {
                byte b = data[pos++];
                if (b == '{')
                {
                    // Pending text goes out before the new group starts, so it keeps the outer
                    // group's formatting.
                    Flush();
                    // Groups nested in a left-out group give no callbacks, matching the check at
                    // the closing brace.
                    if (!group.Skip)
                    {
                        OnGroupStart();
                    }

                    groups.Push(group);
                    // The nested group works on a copy, so anything it changes is undone when its
                    // brace closes and the stack is popped.
                    group = group.Enter();
                    skip = 0;
                }
                else if (b == '}')
                {
                    Flush();
                    // A closing brace with no open group ends reading.
                    if (groups.Count == 0)
                    {
                        return;
                    }

                    group = groups.Pop();
                    skip = 0;
                    if (!group.Skip)
                    {
                        OnGroupEnd();
                    }

                    if (groups.Count == 0)
                    {
                        // The document group has ended; what follows it is not RTF.
                        return;
                    }
                }
                else if (b == '\\')
                {
                    ReadControl();
                }
                else if (b == '\t')
                {
                    Word("tab", false, 0);
                }
                else if (b != '\r' && b != '\n')
                {
                    Byte(b);
                }
            }

            Flush();
        }

        /// <summary>
        /// Runs with pos on the byte after the backslash.
        /// </summary>
        private void ReadControl()
        {
            if (pos >= data.Length)
            {
                return;
            }

            byte c = data[pos];
            if (!IsLetter(c))
            {
                pos++;
                // \'hh gives one byte, so \'e9 adds 0xE9 to be decoded later. If the two
                // characters are not hex, they are still consumed and dropped.
                if (c == '\'' && pos + 2 <= data.Length)
                {
                    int value;
                    bool hex = int.TryParse(Encoding.ASCII.GetString(data, pos, 2), System.Globalization.NumberStyles.HexNumber, null, out value);
                    pos += 2;
                    if (hex)
                    {
                        Byte((byte)value);
                    }
                }
                else if (c == '*')
                {
                    // Marks the group's destination as optional; Word decides on its first word.
                    group.Starred = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    // A backslash before a line break stands for \par.
                    Word("par", false, 0);
                }
                else
                {
                    // Other symbols such as \~ or \{ are named by their character and looked up in
                    // Symbols like words.
                    Word(((char)c).ToString(), false, 0);
                }

                return;
            }

            int start = pos;
            while (pos < data.Length && IsLetter(data[pos]))
            {
                pos++;
            }

            string name = Encoding.ASCII.GetString(data, start, pos - start);
            int number = pos;
            if (pos < data.Length && data[pos] == '-')
            {
                pos++;
            }

            while (pos < data.Length && data[pos] >= '0' && data[pos] <= '9')
            {
                pos++;
            }

            int value2 = 0;
            bool hasValue = pos > number && Invariant.TryParseInt32(Encoding.ASCII.GetString(data, number, pos - number), out value2);
            if (!hasValue)
            {
                pos = number;
            }

            // One space after a control word belongs to it and is not text.
            if (pos < data.Length && data[pos] == ' ')
            {
                pos++;
            }

            Word(name, hasValue, value2);
        }

        private void Word(string name, bool hasValue, int value)
        {
            // \bin skips its N bytes before any other check; a negative N skips nothing.
            if (name == "bin")
            {
                // Binary data: its bytes are not RTF, even where the group is left out.
                pos += Math.Max(0, value);
                return;
            }

            if (group.Skip)
            {
                return;
            }

            // Only a control word that comes first in its group names a destination; Byte clears
            // First when text comes first.
            if (group.First)
            {
                group.First = false;
                // Starred groups are left out unless Keeps accepts them, and the Ignored
                // destinations are left out even without a star.
                if ((group.Starred && !Keeps(name)) || Ignored.Contains(name))
                {
                    group.Skip = true;
                    bytes.Clear();
                    text.Clear();
                    return;
                }
            }

            if (skip > 0)
            {
                skip--;
                return;
            }

            string symbol;
            if (Symbols.TryGetValue(name, out symbol))
            {
                // Pending bytes are decoded first so the symbol lands after them in order.
                Decode();
                text.Append(symbol);
                return;
            }

            if (name == "u" && hasValue)
            {
                Decode();
                text.Append((char)(value < 0 ? value + 65536 : value));
                skip = group.Uc;
                return;
            }

            // Text read before a formatting change is sent out with the old formatting.
            Flush();
            switch (name)
            {
                case "uc": group.Uc = value; break;
                // An unknown code page keeps the previous encoding.
                case "ansicpg": group.Encoding = ansi = GetEncoding(value) ?? ansi; break;
                case "deff": defaultFont = value; break;
                // The table marker lives in the group, so it ends when the table's group closes.
                case "fonttbl": group.Table = 1; break;
                case "colortbl": group.Table = 2; break;
                // \plain goes back to the encoding of the \deff font.
                case "plain": group.Encoding = FontEncoding(defaultFont); break;
                case "f":
                    if (group.Table == 1)
                    {
                        // Inside the font table, \fN starts a new entry that the following words
                        // and text fill.
                        Fonts[value] = font = new FontEntry(Info);
                    }
                    else
                    {
                        // Outside the font table, \f switches decoding to the code page of that
                        // font's charset.
                        group.Encoding = FontEncoding(value);
                    }

                    break;
            }

            if (group.Table == 1 && font != null)
            {
                switch (name)
                {
                    case "fcharset": font.CharSet = value; break;
                    case "froman": font.Generic = StyleFontValue.GenericFontFamily.Serif; break;
                    case "fswiss": font.Generic = StyleFontValue.GenericFontFamily.SansSerif; break;
                    case "fmodern": font.Generic = StyleFontValue.GenericFontFamily.Monospace; break;
                    case "fscript": font.Generic = StyleFontValue.GenericFontFamily.Cursive; break;
                    case "fdecor": font.Generic = StyleFontValue.GenericFontFamily.Fantasy; break;
                }
            }
            else if (group.Table == 2)
            {
                int i = Array.IndexOf(new[] { "red", "green", "blue" }, name);
                if (i >= 0)
                {
                    colour[i] = value;
                    colourSet = true;
                }
            }
            else if (group.Table == 0)
            {
                // Only words outside the font and colour tables reach the derived class.
                OnWord(name, hasValue, value);
            }
        }

        private void Byte(byte b)
        {
            // Text as the first item of a group means the group has no destination word.
            group.First = false;
            if (group.Skip)
            {
                return;
            }

            if (skip > 0)
            {
                skip--;
                return;
            }

            bytes.Add(b);
        }

        private void Decode()
        {
            if (bytes.Count > 0)
            {
                text.Append(group.Encoding.GetString(bytes.ToArray()));
                bytes.Clear();
            }
        }

        private void Flush()
        {
            Decode();
            if (text.Length == 0)
            {
                return;
            }

            string s = text.ToString();
            text.Clear();
            if (group.Table == 1)
            {
                if (font != null)
                {
                    // The name is added to across flushes, since escapes or words may split it,
                    // and is cut at its ';', so "Ari" then "al;" gives "Arial".
                    font.FamilyName = ((font.FamilyName ?? string.Empty) + s).Split(';')[0].Trim();
                }
            }
            else if (group.Table == 2)
            {
                foreach (char c in s)
                {
                    if (c == ';')
                    {
                        // Each ';' closes one entry, and an entry without colour words stays null,
                        // so "{\colortbl;\red255\green0\blue0;}" gives null and then 255,0,0.
                        Colours.Add(colourSet ? new StyleColourValue(null, colour[0], colour[1], colour[2], 0, 0) : null);
                        colour = new int[3];
                        colourSet = false;
                    }
                }
            }
            else
            {
                OnText(s);
            }
        }

        private Encoding FontEncoding(int number)
        {
            FontEntry entry;
            // An unknown font, an unlisted charset or an unavailable code page falls back to ansi;
            // charset 204 at index 12 gives 1251.
            int i = Fonts.TryGetValue(number, out entry) ? Array.IndexOf(Charsets, entry.CharSet) : -1;
            return (i >= 0 ? GetEncoding(CodePages[i]) : null) ?? ansi;
        }

        private static Encoding GetEncoding(int codePage)
        {
            try
            {
                return Encoding.GetEncoding(codePage);
            }
            catch (ArgumentException)
            {
                // Returning null lets callers keep their current encoding with ??.
                return null;
            }
            catch (NotSupportedException)
            {
                return null;
            }
        }

        private static bool IsLetter(byte b)
        {
            // Only ASCII letters make up control word names.
            return (b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z');
        }

        /// <summary>What a group holds of the reading state; a nested group starts with a copy.</summary>
        private sealed class Group
        {
            public Encoding Encoding;
            public int Uc = 1;
            /// <summary>
            /// 0 is document text, 1 the font table, 2 the colour table.
            /// </summary>
            public int Table;
            public bool Skip;
            public bool Starred;
            public bool First = true;

            public Group Enter()
            {
                // The copy inherits Skip, Table, Encoding and Uc; Starred and First are reset
                // because they describe the nested group's own start.
                var inner = (Group)MemberwiseClone();
                inner.Starred = false;
                inner.First = true;
                return inner;
            }
        }
    }
}
