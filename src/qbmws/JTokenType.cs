namespace qbmws
{
	/// <summary>
	/// Kind of a JSON token; each kind has its own class, which JToken.Accept relies on.
	/// </summary>
	internal enum JTokenType
	{
		/// <summary>No kind; a token never has it.</summary>
		None = 0,
		/// <summary>A scalar value (JValue).</summary>
		Value = 1,
		/// <summary>An object (JObject).</summary>
		Object = 2,
		/// <summary>An array (JArray).</summary>
		Array = 3,
		/// <summary>A property of an object (JProperty).</summary>
		Property = 4,
	}
}
