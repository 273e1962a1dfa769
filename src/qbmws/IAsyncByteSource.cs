/*
 * Cancellable asynchronous read into a buffer range; CanReadAsync reports whether that read is
 * supported.
 */
using System.Threading;
using System.Threading.Tasks;
namespace qbmws
{
	internal interface IAsyncByteSource
	{
		bool CanReadAsync { get; }
		Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
	}
}
