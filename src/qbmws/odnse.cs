namespace qbmws
{
	/// <summary>
	/// Which part of the library a jmlce describes.
	/// </summary>
	internal enum odnse
	{
		/// <summary>The common core (BuildInfo).</summary>
		jssxo = 0,
		/// <summary>The mail library (LibraryInfo).</summary>
		cuwvc = 1,
	}
}
