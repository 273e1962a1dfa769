using System.IO;
using System.Threading.Tasks;

namespace qbmws
{
	/// <summary>
	/// Base of the library's streams: a subclass closes what it holds in ProcessEnd, and may close it
	/// asynchronously in zqfga.
	/// </summary>
	internal abstract class ymbfb : Stream, IAsyncDisposableResource
	{
		/// <summary>
		/// Closes what the stream holds; runs on Dispose.
		/// </summary>
		protected virtual void thmzl()
		{
		}

		/// <summary>
		/// Closes what the stream holds asynchronously. False means nothing was closed here, and
		/// the stream is then disposed synchronously.
		/// </summary>
		protected virtual Task<bool> zqfga()
		{
			return Task.FromResult(false);
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					thmzl();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		async Task IAsyncDisposableResource.DisposeAsync()
		{
			if (!await jjcdn.czhzp(zqfga(), false))
			{
				Dispose();
			}
		}
	}
}
