namespace qbmws
{
	/// <summary>
	/// An object that keeps its state for serialization in a SerializationState: odayq writes the state into it,
	/// tdcrr reads it back.
	/// </summary>
	internal interface ISerializationStateOwner
	{
		SerializationState dxssr { get; }
		void odayq(SerializationState info);
		void tdcrr(SerializationState info);
	}
}
