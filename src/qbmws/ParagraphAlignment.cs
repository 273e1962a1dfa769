namespace qbmws
{
    /// <summary>Paragraph alignments set by the RTF control words \ql, \qc, \qr, \qj and \qd.</summary>
    internal enum ParagraphAlignment
    {
        AlignLeft,
        AlignCenter,
        AlignRight,
        Justify,
        Distribute
    }
}
