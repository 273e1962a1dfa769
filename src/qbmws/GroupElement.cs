using System.Collections.Generic;
using System.Net;
using System.Text;

namespace qbmws
{
    /// <summary>Base class of the elements of the converted tree that hold child elements (groups).</summary>
    internal abstract class GroupElement : ElementBase
    {
        private readonly List<GroupElement> children = new List<GroupElement>();

        /// <summary>The formatting of this group: a paragraph style, a character style or none.</summary>
        internal CssInfo Style;

        /// <summary>Initializes a new instance of the <see cref="GroupElement"/> class.</summary>
        /// <param name="controlWordInfo">The control word info.</param>
        /// <param name="style">The formatting of this group.</param>
        protected GroupElement(ControlWordInfo controlWordInfo, CssInfo style)
            : base(controlWordInfo)
        {
            Style = style;
        }

        /// <summary>Gets the HTML tag of this group.</summary>
        public abstract string TagName { get; }

        /// <summary>Gets a value indicating whether this element is rendered as the document body.</summary>
        public virtual bool IsBody
        {
            get { return false; }
        }

        /// <summary>Gets the parent group, or <c>null</c> for the root.</summary>
        internal GroupElement Parent { get; private set; }

        /// <summary>Gets the parser state.</summary>
        internal RtfTreeReader State
        {
            get { return WordInfo.State; }
        }

        /// <summary>Gets the number of children.</summary>
        internal int ChildCount
        {
            get { return children.Count; }
        }

        /// <summary>Gets the child at the specified index.</summary>
        internal GroupElement this[int index]
        {
            get { return children[index]; }
        }

        /// <summary>Gets the last child, or <c>null</c> if there is none.</summary>
        internal GroupElement LastChild
        {
            get { return children.Count == 0 ? null : children[children.Count - 1]; }
        }

        /// <summary>Appends a child.</summary>
        internal void AddChild(GroupElement child)
        {
            child.Parent = this;
            children.Add(child);
        }

        /// <summary>Removes the child at the specified index.</summary>
        internal void RemoveChildAt(int index)
        {
            children[index].Parent = null;
            children.RemoveAt(index);
        }

        /// <summary>Gets this group's root group.</summary>
        public virtual BodyElement GetRoot()
        {
            return Parent == null ? null : Parent.GetRoot();
        }

        /// <summary>Handles a control word (name and number, e.g. "cellx1440").</summary>
        /// <returns><c>true</c> if the word has been processed. Here: words of the table being read go to its current row.</returns>
        internal virtual bool HandleControlWord(string controlWord)
        {
            var table = State.Table;
            return table != null && table != this && table.HandleControlWord(controlWord);
        }

        /// <summary>A second pass, which can e.g. combine adjacent identical elements.</summary>
        public virtual void PostProcess()
        {
            foreach (var child in children)
            {
                child.PostProcess();
            }
        }

        /// <summary>Serializes this element and its children to HTML.</summary>
        internal override string ToHtml()
        {
            var sb = new StringBuilder();
            foreach (var child in children)
            {
                sb.Append(child.ToHtml());
            }

            // An empty paragraph still takes its line.
            if (sb.Length == 0 && TagName == "div")
            {
                sb.Append("&nbsp;");
            }

            string html = "<" + TagName + Attributes() + ">" + sb + "</" + TagName + ">";
            return IsBody ? "<html>" + html + "</html>" : html;
        }

        /// <summary>Gets the attributes of the start tag, with their leading space.</summary>
        protected virtual string Attributes()
        {
            string css = Style == null ? string.Empty : Style.ToStyle();
            return css.Length == 0 ? string.Empty : " style=\"" + WebUtility.HtmlEncode(css) + "\"";
        }
    }
}
