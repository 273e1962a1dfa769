namespace qbmws
{
	/// <summary>
	/// Holds the licence key set by the program at start. The key is only stored.
	/// </summary>
	internal static class Licensing
	{
		public static string Key { get; set; }
	}
}
