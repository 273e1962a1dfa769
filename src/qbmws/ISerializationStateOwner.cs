namespace qbmws
{
	/// <summary>
	/// An object that keeps its state for serialization in a SerializationState: SaveState writes the state into it,
	/// LoadState reads it back.
	/// </summary>
	internal interface ISerializationStateOwner
	{
		SerializationState SerializationState { get; }
		void SaveState(SerializationState info);
		void LoadState(SerializationState info);
	}
}
