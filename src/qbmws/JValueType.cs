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
		String = 1,
		/// <summary>A number.</summary>
		Number = 2,
		/// <summary>true or false.</summary>
		Boolean = 3,
		/// <summary>The null literal.</summary>
		Null = 4,
	}
}
