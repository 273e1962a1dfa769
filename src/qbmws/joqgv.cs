namespace qbmws
{
    /// <summary>
    /// Body format of a message built from a MIME message: hxznk is the plain text body, vyzge the
    /// HTML body.
    /// </summary>
    internal enum joqgv
    {
        hxznk,
        vyzge,
    }
}
