namespace qbmws
{
	/// <summary>
	/// A state machine driven by the method builders: each call runs it to its next await or to its end.
	/// </summary>
	internal interface IAsyncStateMachine
	{
		void MoveNext();
	}
}
