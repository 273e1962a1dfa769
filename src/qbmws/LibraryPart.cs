namespace qbmws
{
	/// <summary>
	/// Which part of the library a BuildIdentity describes.
	/// </summary>
	internal enum LibraryPart
	{
		/// <summary>The common core (BuildInfo).</summary>
		jssxo = 0,
		/// <summary>The mail library (LibraryInfo).</summary>
		cuwvc = 1,
	}
}
