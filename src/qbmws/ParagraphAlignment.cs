namespace qbmws
{
    /// <summary>Paragraph alignments set by the RTF control words \ql, \qc, \qr, \qj and \qd.</summary>
    internal enum ParagraphAlignment
    {
        smoppAlignLeft,
        smoppAlignCenter,
        smoppAlignRight,
        smoppJustify,
        smoppDistribute
    }
}
