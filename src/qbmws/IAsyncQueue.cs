using System;
using System.Threading;
using System.Threading.Tasks;
namespace qbmws
{
	/// <summary>
	/// Disposable queue with synchronous and asynchronous adds, a cancellable asynchronous take,
	/// and ToArray to get the items as an array.
	/// </summary>
	internal interface IAsyncQueue<T> : IDisposable
	{
		void Add(T item);
		Task AddAsync(T item);
		Task<T> TakeAsync(CancellationToken cancellationToken);
		T[] ToArray();
	}
}
