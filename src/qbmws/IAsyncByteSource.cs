using System.Threading;
using System.Threading.Tasks;
namespace qbmws
{
	internal interface IAsyncByteSource
	{
		bool IsAvailable { get; }
		Task<int> ReadAsync(byte[] array, int start, int end, CancellationToken cancellationToken);
	}
}
