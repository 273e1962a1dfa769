namespace qbmws
{
	/// <summary>
	/// How a file is opened. The values are those of System.IO.FileMode, which are also the Win32
	/// creation dispositions.
	/// </summary>
	internal enum FileOpenMode
	{
		/// <summary>Creates a new file; fails when it exists.</summary>
		zutyc = 1,
		/// <summary>Creates a file, replacing one that exists.</summary>
		csiaa = 2,
		/// <summary>Opens a file that exists.</summary>
		ljfjz = 3,
		/// <summary>Opens a file that exists and cuts it to zero length.</summary>
		qarsn = 5,
	}
}
