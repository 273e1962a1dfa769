using System.Collections.Generic;
using System.Text;

namespace qbmws
{
    /// <summary>
    /// Gives back the HTML that an RTF document made with \fromhtml holds ([MS-OXRTFEX]): the text of
    /// the \htmltag destinations and the document text outside the parts marked \htmlrtf, which only
    /// the RTF rendering uses.
    /// </summary>
    internal sealed class RtfHtmlReader : RtfReader
    {
        private readonly StringBuilder html = new StringBuilder();
        private readonly Stack<int> saved = new Stack<int>();
        private bool rtfOnly;
        private bool tag;

        /// <summary>Initializes a new instance of the <see cref="RtfHtmlReader"/> class.</summary>
        /// <param name="rtf">The RTF document.</param>
        internal RtfHtmlReader(byte[] rtf)
            : base(rtf)
        {
        }

        /// <summary>Reads the document and returns its HTML.</summary>
        internal string ToHtml()
        {
            Read();
            return html.ToString();
        }

        /// <summary>Keeps the \htmltag destinations.</summary>
        protected override bool Keeps(string destination)
        {
            return destination == "htmltag";
        }

        /// <summary>Saves the state that the group can change.</summary>
        protected override void OnGroupStart()
        {
            saved.Push((rtfOnly ? 1 : 0) | (tag ? 2 : 0));
        }

        /// <summary>Restores the state of the enclosing group.</summary>
        protected override void OnGroupEnd()
        {
            int state = saved.Pop();
            rtfOnly = (state & 1) != 0;
            tag = (state & 2) != 0;
        }

        /// <summary>Handles \htmltag, \htmlrtf and \par.</summary>
        protected override void OnWord(string name, bool hasValue, int value)
        {
            if (name == "htmltag")
            {
                tag = true;
            }
            else if (name == "htmlrtf")
            {
                rtfOnly = !hasValue || value != 0;
            }
            else if (name == "par" && (tag || !rtfOnly))
            {
                html.Append("\r\n");
            }
        }

        /// <summary>Appends the text unless it is for the RTF rendering only.</summary>
        protected override void OnText(string text)
        {
            if (tag || !rtfOnly)
            {
                html.Append(text);
            }
        }
    }
}
