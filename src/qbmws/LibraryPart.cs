namespace qbmws
{
	/// <summary>
	/// Which part of the library a BuildIdentity describes.
	/// </summary>
	internal enum LibraryPart
	{
		/// <summary>The common core (BuildInfo).</summary>
		Common = 0,
		/// <summary>The mail library (LibraryInfo).</summary>
		Mail = 1,
	}
}
