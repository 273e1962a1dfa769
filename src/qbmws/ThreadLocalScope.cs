using System;
using System.Threading;

namespace qbmws
{
	/// <summary>
	/// Sets field value and resets it to default when disposed.
	/// </summary>
	internal struct ThreadLocalScope<T> : IDisposable
	{
		/// <summary>
		/// This holds a reference to a shared ThreadLocal, so a copy of this struct resets the same
		/// field.
		/// </summary>
		private readonly ThreadLocal<T> field;

		/// <summary>
		/// Initializes a new instance of the <see cref="ThreadLocalScope{T}"/> struct.
		/// </summary>
		/// <param name="value">Value to set.</param>
		/// <param name="field">Field that represents stored value.</param>
		public ThreadLocalScope(T value, ThreadLocal<T> field)
		{
			this.field = field;
			// The value is set on the constructing thread. Dispose resets it on whatever thread
			// calls Dispose.
			field.Value = value;
		}

		/// <summary>
		/// Resets field's value.
		/// </summary>
		void IDisposable.Dispose()
		{
            // Disposing restores the default value, not the previous one, so nested use loses the
            // outer value.
            field.Value = default(T);
		}
	}
}
