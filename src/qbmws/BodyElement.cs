using System;

namespace qbmws
{
    /// <summary>
    /// Represents the top element of an HTML document that has been converted from RTF.
    /// </summary>
    internal class BodyElement : bxbja
    {
        /// <summary>Gets the tag used for this body element.</summary>
        public override string udgxx { get { return vkaaa == null ? "body" : "div"; } }

        /// <summary>Gets a value indicating whether this element is rendered as the document body.</summary>
        public override bool nlaft { get { return udgxx != "div"; } }

        /// <summary>Gets the global paragraph style.</summary>
        public paema ParagraphStyle { get { return (paema)ipniy; } }

        /// <summary>Initializes a new instance of the <see cref="BodyElement"/> class.</summary>
        /// <param name="controlWordInfo">A structure containing the control word that was parsed (or inserted by NRTFTree) and its parameter.</param>
        /// <param name="top">A reference to the topmost group of the document.</param>
        public BodyElement(jyecx controlWordInfo, paema top)
            : base(controlWordInfo, top)
        {
            // The body always starts with one empty child built from the same control word, so it
            // never begins with zero children.
            sgfyu(new swtvy("", controlWordInfo, controlWordInfo.yuzzx));
        }

        /// <summary>Gets this group's root group.</summary>
        /// <returns> This group.</returns>
        public override BodyElement rjcgt()
        {
            // The body is the root, so the search for the root group ends here.
            return this;
        }

        /// <summary>Appends the specified child element to this element's children.</summary>
        /// <param name="controlWord">The control word of the inserted element.</param>
        /// <returns><c>true</c> if the <paramref name="controlWord"/> has been processed; <c>false</c> if the word cannot be handled or is ignored by this (or derived) classes.</returns>
        internal override bool kxmzm(string controlWord)
        {
            switch (controlWord)
            {
                case "pard":
                    // Order matters: the state is reset first, so the new global paragraph style
                    // is built from the reset state and not from the old paragraph.
                    hugvj.mxqjo();
                    ipniy = new paema(hugvj);
                    break;
                case "intbl":
                case "trowd":
                    // Only "intbl" marks the paragraph as in a table, on both the current and the
                    // global style; "trowd" only makes sure a table exists.
                    if (controlWord == "intbl")
                    {
                        hugvj.pebsg.secnw = ParagraphStyle.secnw = true;
                    }

                    // A table is created only when not already inside one, so repeated "intbl" or
                    // "trowd" words within a table do not nest new tables.
                    if (vkaaa is qlhbb == false)
                    {
                        var table = new itomo(hugvj, vkaaa);
                        vkaaa.sgfyu(table);
                        hugvj.eatup = table.wukmn as dprti;
                    }

                    return true;
                case "row":
                    // Outside a table "row" is ignored but still reported as handled. Inside one,
                    // a new row group is added and made current.
                    var tableRow = vkaaa as qlhbb;
                    if (tableRow != null)
                    {
                        tableRow.bcrgk.ittqt.sgfyu(new dprti(hugvj, tableRow.bcrgk.zvbhi));
                        hugvj.eatup = tableRow.bcrgk.ittqt.wukmn;
                    }

                    return true;
                case "cell":
                    // Outside a table "cell" is ignored but still reported as handled.
                    var tableCell = vkaaa as qlhbb;
                    if (tableCell != null)
                    {
                        tableCell.bcrgk.oyppp();
                    }

                    return true;
                case "qc":
                    // Alignment is set on both the current and the global style, and the word is
                    // not passed on.
                    hugvj.pebsg.rhfgi = ParagraphStyle.rhfgi = tzwos.smoppAlignCenter;
                    return true;
                case "ql":
                    hugvj.pebsg.rhfgi = ParagraphStyle.rhfgi = tzwos.smoppAlignLeft;
                    return true;
                case "qr":
                    hugvj.pebsg.rhfgi = ParagraphStyle.rhfgi = tzwos.smoppAlignRight;
                    return true;
                case "qj":
                    hugvj.pebsg.rhfgi = ParagraphStyle.rhfgi = tzwos.smoppJustify;
                    return true;
                case "qd":
                    hugvj.pebsg.rhfgi = ParagraphStyle.rhfgi = tzwos.smoppDistribute;
                    return true;
                default:
                    // "sb" and "sa" set the spacing on the global style only, then fall through so
                    // base and wukmn still see the word.
                    if (controlWord.StartsWith("sb") && ControlWordParser.TryGetNumber(controlWord, "sb", out var num))
                    {
                        ParagraphStyle.vqlua = num;
                    }
                    else if (controlWord.StartsWith("sa") && ControlWordParser.TryGetNumber(controlWord, "sa", out num))
                    {
                        ParagraphStyle.kcdwx = num;
                    }

                    break;
            }

            // Short-circuit: wukmn is asked only when the base class did not handle the word.
            return base.kxmzm(controlWord) || wukmn.kxmzm(controlWord);
        }

        /// <summary>A second pass, which can e.g. combine adjacent identical elements.</summary>
        public override void lhyva()
        {
            // eiprh is read again on each pass because merging removes children.
            for (int i = 0; i < eiprh; i++)
            {
                var span = this[i] as swtvy;
                if (span == null)
                {
                    this[i].lhyva(); // Process nested elements.
                    continue;
                }

                // The last child has no right neighbour to merge with.
                if (i == eiprh - 1)
                {
                    break;
                }

                var nextSpan = this[i + 1] as swtvy;
                // Spans merge only when their formatting objects are equal according to Equals.
                if (nextSpan != null && span.ipniy.Equals(nextSpan.ipniy))
                {
                    // The two spans have the same formatting and can be combined into one.
                    span.jouru(nextSpan.siukv());
                    jvzlu(i + 1);
                    i--;   // Operate on new shifted down child element at the same spot next time. (Example "ABC" in RTF => 2x <span>A</span>, 1x <span>BC</span> => result "ABC".)
                }
            }
        }
    }
}
