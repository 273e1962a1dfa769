namespace qbmws
{
	/// <summary>
	/// Marks a key that encapsulates a shared secret and decapsulates it again (izshr, mkrdq).
	/// </summary>
	internal interface IKeyEncapsulation
	{
	}
}
