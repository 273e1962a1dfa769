using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// A semaphore that can be waited on asynchronously.
	/// </summary>
	internal class tyvmd : SemaphoreSlim
	{
		public tyvmd(int initialCount, int maxCount)
			: base(initialCount, maxCount)
		{
		}

		public Task xuuev(CancellationToken cancellationToken)
		{
			return WaitAsync(cancellationToken);
		}

		public void aeuns()
		{
			Release();
		}
	}
}
