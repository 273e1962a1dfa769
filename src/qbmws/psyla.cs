namespace qbmws
{
	/// <summary>
	/// The point a seek offset counts from; the values are those of System.IO.SeekOrigin and of the
	/// Win32 move methods.
	/// </summary>
	internal enum psyla
	{
		cocyx = 0,
		txphh = 1,
		jvuyo = 2,
	}
}
