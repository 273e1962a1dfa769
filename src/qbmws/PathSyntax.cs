namespace qbmws
{
	/// <summary>
	/// How paths are written on a file system: its separators, the characters a path may not hold
	/// and whether names are case-sensitive.
	/// </summary>
	internal class PathSyntax
	{
		/// <summary>Directory separator.</summary>
		public readonly char DirectorySeparator;

		/// <summary>Volume separator.</summary>
		public readonly char VolumeSeparator;

		private readonly char[] invalidPathChars;

		/// <summary>
		/// Of the settings, the separators and the invalid characters are what paths are checked
		/// and built with here.
		/// </summary>
		public PathSyntax(char directorySeparator, char altDirectorySeparator, char volumeSeparator, bool option1, bool option2, char[] invalidPathChars, bool caseSensitive)
		{
			DirectorySeparator = directorySeparator;
			VolumeSeparator = volumeSeparator;
			this.invalidPathChars = invalidPathChars;
		}

		/// <summary>
		/// True when the path holds a character paths may not hold.
		/// </summary>
		public bool HasInvalidChars(string path)
		{
			return path.IndexOfAny(invalidPathChars) >= 0;
		}
	}
}
