namespace qbmws
{
	/// <summary>
	/// Kind of build a jmlce describes.
	/// </summary>
	internal enum xcqzz
	{
		pothz = 0,
	}
}
