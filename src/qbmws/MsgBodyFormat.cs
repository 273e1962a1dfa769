namespace qbmws
{
    /// <summary>
    /// Body format of a message built from a MIME message: Text is the plain text body, Html the
    /// HTML body.
    /// </summary>
    internal enum MsgBodyFormat
    {
        Text,
        Html,
    }
}
