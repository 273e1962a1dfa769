namespace qbmws
{
	/// <summary>
	/// The common base of IAsyncReceiver and IAsyncSender. Nothing calls a member of it.
	/// </summary>
	internal interface IAsyncTransport
	{
	}
}
