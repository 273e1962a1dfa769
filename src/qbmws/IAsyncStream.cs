/*
 * A stream whose reads, writes and flushes return tasks; seeking from a FileMoveMethod origin
 * stays synchronous.
 */
using System.Threading.Tasks;
namespace qbmws
{
	internal interface IAsyncStream : IAsyncMailConverter
	{
		long Seek(FileMoveMethod origin, long offset);
		Task<int> ReadAsync(byte[] buffer, int offset, int count);
		Task WriteAsync(byte[] buffer, int offset, int count);
		Task FlushAsync();
	}
}
