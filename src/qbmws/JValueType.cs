namespace qbmws
{
	/// <summary>
	/// Kind of a JSON scalar value.
	/// </summary>
	internal enum JValueType
	{
		/// <summary>No kind; a value never has it.</summary>
		None = 0,
		/// <summary>A string; written quoted.</summary>
		naxiz = 1,
		/// <summary>A number.</summary>
		pzjon = 2,
		/// <summary>true or false.</summary>
		srhfp = 3,
		/// <summary>The null literal.</summary>
		polza = 4,
	}
}
