using System;

namespace qbmws
{
	/// <summary>
	/// A value that may be absent; the default (kdphv) is absent.
	/// </summary>
	internal struct jercy<T>
	{
		public static readonly jercy<T> kdphv = default(jercy<T>);

		private readonly T value;
		private readonly bool hasValue;

		private jercy(T value)
		{
			this.value = value;
			hasValue = true;
		}

		/// <summary>
		/// True when there is no value.
		/// </summary>
		public bool gyxjt
		{
			get { return !hasValue; }
		}

		/// <summary>
		/// The value; throws when there is none.
		/// </summary>
		public T mmrqp()
		{
			if (!hasValue)
				throw new InvalidOperationException("No value.");
			return value;
		}

		public static implicit operator jercy<T>(T value)
		{
			return new jercy<T>(value);
		}
	}
}
