namespace qbmws
{
	/// <summary>
	/// Reads or writes what a directory view holds.
	/// </summary>
	internal interface IDirectoryViewAccessor
	{
	}
}
