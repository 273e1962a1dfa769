namespace qbmws
{
	/// <summary>
	/// How a file is opened. The values are those of System.IO.FileMode, which are also the Win32
	/// creation dispositions.
	/// </summary>
	internal enum FileOpenMode
	{
		/// <summary>Creates a new file; fails when it exists.</summary>
		CreateNew = 1,
		/// <summary>Creates a file, replacing one that exists.</summary>
		Create = 2,
		/// <summary>Opens a file that exists.</summary>
		Open = 3,
		/// <summary>Opens a file that exists and cuts it to zero length.</summary>
		Truncate = 5,
	}
}
