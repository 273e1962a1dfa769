using System.IO;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// Base of the library's streams: a subclass closes what it holds in DisposeCore, and may close it
	/// asynchronously in DisposeCoreAsync.
	/// </summary>
	internal abstract class StreamBase : Stream, IAsyncDisposableResource
	{
		/// <summary>
		/// Closes what the stream holds; runs on Dispose.
		/// </summary>
		protected virtual void DisposeCore()
		{
		}

		/// <summary>
		/// Closes what the stream holds asynchronously. False means nothing was closed here, and
		/// the stream is then disposed synchronously.
		/// </summary>
		protected virtual Task<bool> DisposeCoreAsync()
		{
			return Task.FromResult(false);
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					DisposeCore();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		async Task IAsyncDisposableResource.DisposeAsync()
		{
			if (!await TaskAwaitHelper.ConfigureAwait(DisposeCoreAsync(), false))
			{
				Dispose();
			}
		}
	}
}
