namespace qbmws
{
	/// <summary>
	/// Marks a key that encapsulates a shared secret and decapsulates it again (Encapsulate, Decapsulate).
	/// </summary>
	internal interface IKeyEncapsulation
	{
	}
}
