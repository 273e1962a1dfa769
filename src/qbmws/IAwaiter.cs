using System.Runtime.CompilerServices;

namespace qbmws
{
	/// <summary>
	/// An awaiter: the continuation handed to OnCompleted runs once the awaited work has ended.
	/// </summary>
	internal interface IAwaiter : INotifyCompletion
	{
	}
}
