namespace qbmws
{
	/// <summary>
	/// The point a seek offset counts from; the values are those of System.IO.SeekOrigin and of the
	/// Win32 move methods.
	/// </summary>
	internal enum FileMoveMethod
	{
		Begin = 0,
		Current = 1,
		End = 2,
	}
}
