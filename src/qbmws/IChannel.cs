namespace qbmws
{
	/// <summary>
	/// Marks a communication channel.
	/// </summary>
	internal interface IChannel
	{
	}
}
