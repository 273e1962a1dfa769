using System;
using System.Threading;

namespace qbmws
{
	/// <summary>
	/// A value whose backing storage goes back to its owner when the holder is disposed.
	/// </summary>
	internal sealed class PooledValue<T> : IDisposable
	{
		private readonly T value;

		private Action release;

		public PooledValue(T value, Action release)
		{
			this.value = value;
			this.release = release;
		}

		public T Value
		{
			get { return value; }
		}

		/// <summary>
		/// Releases the storage once; later calls do nothing.
		/// </summary>
		public void Dispose()
		{
			Action action = Interlocked.Exchange(ref release, null);
			if (action != null)
			{
				action();
			}
		}
	}
}
