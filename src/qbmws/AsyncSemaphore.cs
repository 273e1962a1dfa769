using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// A semaphore that can be waited on asynchronously.
	/// </summary>
	internal class AsyncSemaphore : SemaphoreSlim
	{
		public AsyncSemaphore(int initialCount, int maxCount)
			: base(initialCount, maxCount)
		{
		}

		public Task WaitOneAsync(CancellationToken cancellationToken)
		{
			return WaitAsync(cancellationToken);
		}

		public void ReleaseOne()
		{
			Release();
		}
	}
}
