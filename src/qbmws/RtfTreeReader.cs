using System.Collections.Generic;
using System.Globalization;

namespace qbmws
{
    /// <summary>
    /// Converts an RTF document to HTML through the element tree: it holds the parser state the elements
    /// read and change, makes a paragraph (<see cref="BodyElement"/>) for the text, places it in the body
    /// or in the current table cell, and hands the control words to it.
    /// </summary>
    internal sealed class RtfTreeReader : RtfReader
    {
        private readonly Stack<CharacterStyle> styles = new Stack<CharacterStyle>();
        private readonly BodyElement root;
        private BodyElement paragraph;
        private bool filled;

        /// <summary>The character formatting in force.</summary>
        internal CharacterStyle Style;

        /// <summary>The paragraph formatting in force.</summary>
        internal ParagraphStyle ParagraphStyle;

        /// <summary>The table (or its row) that paragraphs marked \intbl go to, or <c>null</c> outside tables.</summary>
        internal GroupElement Table;

        /// <summary>Initializes a new instance of the <see cref="RtfTreeReader"/> class.</summary>
        /// <param name="rtf">The RTF document.</param>
        internal RtfTreeReader(byte[] rtf)
            : base(rtf)
        {
            Info = new ControlWordInfo(this);
            Style = new CharacterStyle(Info);
            ResetParagraph();
            root = new BodyElement(Info, new ParagraphStyle(this));
        }

        /// <summary>Reads the document and returns it as HTML.</summary>
        internal string ToHtml()
        {
            Read();
            if (paragraph != null && !filled)
            {
                Remove(paragraph);
            }

            root.PostProcess();
            return root.ToHtml();
        }

        /// <summary>Resets the paragraph formatting (\pard).</summary>
        internal void ResetParagraph()
        {
            ParagraphStyle = null;
            ParagraphStyle = new ParagraphStyle(this);
        }

        /// <summary>Gets the font with the specified number, or <c>null</c>.</summary>
        internal FontCss Font(int number)
        {
            FontEntry entry;
            return Fonts.TryGetValue(number, out entry) ? new FontCss(entry.FamilyName, entry.CharSet, Info) { Generic = entry.Generic } : null;
        }

        /// <summary>Gets the colour with the specified number, or <c>null</c> for the default one.</summary>
        internal StyleColourValue Colour(int number)
        {
            return number >= 0 && number < Colours.Count ? Colours[number] : null;
        }

        /// <summary>A group keeps the character formatting of the enclosing group.</summary>
        protected override void OnGroupStart()
        {
            styles.Push(Style);
            Style = Style.Clone();
        }

        /// <summary>Restores the character formatting of the enclosing group.</summary>
        protected override void OnGroupEnd()
        {
            Style = styles.Pop();
        }

        /// <summary>Adds the text to the current paragraph.</summary>
        protected override void OnText(string text)
        {
            Paragraph();
            if (!filled)
            {
                Place(true);
                filled = true;
            }

            paragraph.AddChild(new SpanElement(text, Info, Info.CurrentStyle));
        }

        /// <summary>Ends the paragraph at \par, \cell and \row; hands the other words to the paragraph.</summary>
        protected override void OnWord(string name, bool hasValue, int value)
        {
            string word = hasValue ? name + value.ToString(CultureInfo.InvariantCulture) : name;
            Paragraph();
            if (name == "row")
            {
                paragraph.HandleControlWord(word);
                if (!filled)
                {
                    Remove(paragraph);
                }

                paragraph = null;
                return;
            }

            if (name == "par" || name == "cell")
            {
                if (!filled)
                {
                    Place(true);
                }

                paragraph.HandleControlWord(word);
                paragraph = null;
                return;
            }

            paragraph.HandleControlWord(word);
            if (!filled)
            {
                Place(false);
            }
        }

        private void Paragraph()
        {
            if (paragraph == null)
            {
                paragraph = new BodyElement(Info, new ParagraphStyle(this));
                filled = false;
                root.AddChild(paragraph);
                Place(false);
            }
        }

        /// <summary>
        /// Moves the paragraph, while it is empty, to where it belongs: the current cell of the table
        /// (with <paramref name="open"/>, a new cell after an ended one), or the body once a paragraph
        /// with content is no longer marked \intbl.
        /// </summary>
        private void Place(bool open)
        {
            GroupElement target = root;
            if (Table != null)
            {
                if (open && !ParagraphStyle.InTable)
                {
                    Table = null;
                }
                else
                {
                    target = (Table as RowGroup ?? (RowGroup)Table.LastChild).Cell(open);
                }
            }

            if (paragraph.Parent != target)
            {
                Remove(paragraph);
                target.AddChild(paragraph);
            }
        }

        private static void Remove(GroupElement element)
        {
            var parent = element.Parent;
            for (int i = 0; i < parent.ChildCount; i++)
            {
                if (parent[i] == element)
                {
                    parent.RemoveChildAt(i);
                    return;
                }
            }
        }
    }
}
