namespace qbmws
{
	/// <summary>
	/// An object that keeps its state for serialization in a kvdsx: odayq writes the state into it,
	/// tdcrr reads it back.
	/// </summary>
	internal interface xkwhj
	{
		kvdsx dxssr { get; }
		void odayq(kvdsx info);
		void tdcrr(kvdsx info);
	}
}
