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
        internal CssInfo ipniy;

        /// <summary>Initializes a new instance of the <see cref="GroupElement"/> class.</summary>
        /// <param name="controlWordInfo">The control word info.</param>
        /// <param name="style">The formatting of this group.</param>
        protected GroupElement(ControlWordInfo controlWordInfo, CssInfo style)
            : base(controlWordInfo)
        {
            ipniy = style;
        }

        /// <summary>Gets the HTML tag of this group.</summary>
        public abstract string udgxx { get; }

        /// <summary>Gets a value indicating whether this element is rendered as the document body.</summary>
        public virtual bool nlaft
        {
            get { return false; }
        }

        /// <summary>Gets the parent group, or <c>null</c> for the root.</summary>
        internal GroupElement vkaaa { get; private set; }

        /// <summary>Gets the parser state.</summary>
        internal RtfTreeReader hugvj
        {
            get { return WordInfo.State; }
        }

        /// <summary>Gets the number of children.</summary>
        internal int eiprh
        {
            get { return children.Count; }
        }

        /// <summary>Gets the child at the specified index.</summary>
        internal GroupElement this[int index]
        {
            get { return children[index]; }
        }

        /// <summary>Gets the last child, or <c>null</c> if there is none.</summary>
        internal GroupElement wukmn
        {
            get { return children.Count == 0 ? null : children[children.Count - 1]; }
        }

        /// <summary>Appends a child.</summary>
        internal void sgfyu(GroupElement child)
        {
            child.vkaaa = this;
            children.Add(child);
        }

        /// <summary>Removes the child at the specified index.</summary>
        internal void jvzlu(int index)
        {
            children[index].vkaaa = null;
            children.RemoveAt(index);
        }

        /// <summary>Gets this group's root group.</summary>
        public virtual BodyElement rjcgt()
        {
            return vkaaa == null ? null : vkaaa.rjcgt();
        }

        /// <summary>Handles a control word (name and number, e.g. "cellx1440").</summary>
        /// <returns><c>true</c> if the word has been processed. Here: words of the table being read go to its current row.</returns>
        internal virtual bool kxmzm(string controlWord)
        {
            var table = hugvj.eatup;
            return table != null && table != this && table.kxmzm(controlWord);
        }

        /// <summary>A second pass, which can e.g. combine adjacent identical elements.</summary>
        public virtual void lhyva()
        {
            foreach (var child in children)
            {
                child.lhyva();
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
            if (sb.Length == 0 && udgxx == "div")
            {
                sb.Append("&nbsp;");
            }

            string html = "<" + udgxx + Attributes() + ">" + sb + "</" + udgxx + ">";
            return nlaft ? "<html>" + html + "</html>" : html;
        }

        /// <summary>Gets the attributes of the start tag, with their leading space.</summary>
        protected virtual string Attributes()
        {
            string css = ipniy == null ? string.Empty : ipniy.ToStyle();
            return css.Length == 0 ? string.Empty : " style=\"" + WebUtility.HtmlEncode(css) + "\"";
        }
    }
}
