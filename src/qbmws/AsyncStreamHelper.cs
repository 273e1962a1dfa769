/*
 * Forwards to the stream's own asynchronous ReadAsync and WriteAsync.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// Asynchronous reads and writes on any stream.
	/// </summary>
	internal static class AsyncStreamHelper
	{
		/// <summary>
		/// The task's result may be less than count, and is zero at the end of the stream.
		/// </summary>
		public static Task<int> ReadAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			return stream.ReadAsync(buffer, offset, count, cancellationToken);
		}

		public static Task WriteAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			return stream.WriteAsync(buffer, offset, count, cancellationToken);
		}

		/// <summary>
		/// This overload passes no token, so the write cannot be cancelled through it.
		/// </summary>
		public static Task WriteAsync(Stream stream, byte[] buffer, int offset, int count)
		{
			return stream.WriteAsync(buffer, offset, count);
		}
	}
}
