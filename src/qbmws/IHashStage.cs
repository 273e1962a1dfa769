namespace qbmws
{
	/// <summary>
	/// Marks one stage of an incremental hash: feeding data or finishing.
	/// </summary>
	internal interface IHashStage
	{
	}
}
