namespace qbmws
{
	/// <summary>
	/// Kind of a JSON token; each kind has its own class, which JToken.Accept relies on.
	/// </summary>
	internal enum jlwcd
	{
		/// <summary>No kind; a token never has it.</summary>
		None = 0,
		/// <summary>A scalar value (JValue).</summary>
		iefmh = 1,
		/// <summary>An object (rvdqx).</summary>
		lmchu = 2,
		/// <summary>An array (chbfe).</summary>
		cbpti = 3,
		/// <summary>A property of an object (ilpmn).</summary>
		rjizw = 4,
	}
}
