namespace qbmws
{
	/// <summary>
	/// Kind of build a BuildIdentity describes.
	/// </summary>
	internal enum BuildKind
	{
		pothz = 0,
	}
}
