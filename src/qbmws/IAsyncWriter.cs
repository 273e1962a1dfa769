/*
 * Writes a byte range of a buffer as a task that takes a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
namespace qbmws
{
	internal interface IAsyncWriter
	{
		bool CanWriteAsync { get; }
		Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
	}
}
