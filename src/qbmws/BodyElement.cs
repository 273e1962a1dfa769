using System;

namespace qbmws
{
    /// <summary>
    /// Represents the top element of an HTML document that has been converted from RTF.
    /// </summary>
    internal class BodyElement : GroupElement
    {
        /// <summary>Gets the tag used for this body element.</summary>
        public override string TagName { get { return Parent == null ? "body" : "div"; } }

        /// <summary>Gets a value indicating whether this element is rendered as the document body.</summary>
        public override bool IsBody { get { return TagName != "div"; } }

        /// <summary>Gets the global paragraph style.</summary>
        public ParagraphStyle ParagraphStyle { get { return (ParagraphStyle)Style; } }

        /// <summary>Initializes a new instance of the <see cref="BodyElement"/> class.</summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        /// <param name="top">A reference to the topmost group of the document.</param>
        public BodyElement(ControlWordInfo controlWordInfo, ParagraphStyle top)
            : base(controlWordInfo, top)
        {
            // The body always starts with one empty child built from the same control word, so it
            // never begins with zero children.
            AddChild(new SpanElement("", controlWordInfo, controlWordInfo.CurrentStyle));
        }

        /// <summary>Gets this group's root group.</summary>
        /// <returns> This group.</returns>
        public override BodyElement GetRoot()
        {
            // The body is the root, so the search for the root group ends here.
            return this;
        }

        /// <summary>Appends the specified child element to this element's children.</summary>
        /// <param name="controlWord">The control word of the inserted element.</param>
        /// <returns><c>true</c> if the <paramref name="controlWord"/> has been processed; <c>false</c> if the word cannot be handled or is ignored by this (or derived) classes.</returns>
        internal override bool HandleControlWord(string controlWord)
        {
            switch (controlWord)
            {
                case "pard":
                    // Order matters: the state is reset first, so the new global paragraph style
                    // is built from the reset state and not from the old paragraph.
                    State.ResetParagraph();
                    Style = new ParagraphStyle(State);
                    break;
                case "intbl":
                case "trowd":
                    // Only "intbl" marks the paragraph as in a table, on both the current and the
                    // global style; "trowd" only makes sure a table exists.
                    if (controlWord == "intbl")
                    {
                        State.ParagraphStyle.InTable = ParagraphStyle.InTable = true;
                    }

                    // A table is created only when not already inside one, so repeated "intbl" or
                    // "trowd" words within a table do not nest new tables.
                    if (Parent is CellGroup == false)
                    {
                        var table = new TableGroup(State, Parent);
                        Parent.AddChild(table);
                        State.Table = table.LastChild as RowGroup;
                    }

                    return true;
                case "row":
                    // Outside a table "row" is ignored but still reported as handled. Inside one,
                    // a new row group is added and made current.
                    var currentCell = Parent as CellGroup;
                    if (currentCell != null)
                    {
                        currentCell.Row.Table.AddChild(new RowGroup(State, currentCell.Row.Cells));
                        State.Table = currentCell.Row.Table.LastChild;
                    }

                    return true;
                case "cell":
                    // Outside a table "cell" is ignored but still reported as handled.
                    var tableCell = Parent as CellGroup;
                    if (tableCell != null)
                    {
                        tableCell.Row.EndCell();
                    }

                    return true;
                case "qc":
                    // Alignment is set on both the current and the global style, and the word is
                    // not passed on.
                    State.ParagraphStyle.Alignment = ParagraphStyle.Alignment = ParagraphAlignment.AlignCenter;
                    return true;
                case "ql":
                    State.ParagraphStyle.Alignment = ParagraphStyle.Alignment = ParagraphAlignment.AlignLeft;
                    return true;
                case "qr":
                    State.ParagraphStyle.Alignment = ParagraphStyle.Alignment = ParagraphAlignment.AlignRight;
                    return true;
                case "qj":
                    State.ParagraphStyle.Alignment = ParagraphStyle.Alignment = ParagraphAlignment.Justify;
                    return true;
                case "qd":
                    State.ParagraphStyle.Alignment = ParagraphStyle.Alignment = ParagraphAlignment.Distribute;
                    return true;
                default:
                    // "sb" and "sa" set the spacing on the global style only, then fall through so
                    // base and LastChild still see the word.
                    if (controlWord.StartsWith("sb") && ControlWordParser.TryGetNumber(controlWord, "sb", out var num))
                    {
                        ParagraphStyle.SpaceBefore = num;
                    }
                    else if (controlWord.StartsWith("sa") && ControlWordParser.TryGetNumber(controlWord, "sa", out num))
                    {
                        ParagraphStyle.SpaceAfter = num;
                    }

                    break;
            }

            // Short-circuit: LastChild is asked only when the base class did not handle the word.
            return base.HandleControlWord(controlWord) || LastChild.HandleControlWord(controlWord);
        }

        /// <summary>A second pass, which can e.g. combine adjacent identical elements.</summary>
        public override void PostProcess()
        {
            // ChildCount is read again on each pass because merging removes children.
            for (int i = 0; i < ChildCount; i++)
            {
                var span = this[i] as SpanElement;
                if (span == null)
                {
                    this[i].PostProcess(); // Process nested elements.
                    continue;
                }

                // The last child has no right neighbour to merge with.
                if (i == ChildCount - 1)
                {
                    break;
                }

                var nextSpan = this[i + 1] as SpanElement;
                // Spans merge only when their formatting objects are equal according to Equals.
                if (nextSpan != null && span.Style.Equals(nextSpan.Style))
                {
                    // The two spans have the same formatting and can be combined into one.
                    span.AppendText(nextSpan.GetText());
                    RemoveChildAt(i + 1);
                    i--;   // Operate on new shifted down child element at the same spot next time. (Example "ABC" in RTF => 2x <span>A</span>, 1x <span>BC</span> => result "ABC".)
                }
            }
        }
    }
}
