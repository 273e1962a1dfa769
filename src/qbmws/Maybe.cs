using System;

namespace qbmws
{
	/// <summary>
	/// A value that may be absent; the default (None) is absent.
	/// </summary>
	internal struct Maybe<T>
	{
		public static readonly Maybe<T> None = default(Maybe<T>);

		private readonly T value;
		private readonly bool hasValue;

		private Maybe(T value)
		{
			this.value = value;
			hasValue = true;
		}

		/// <summary>
		/// True when there is no value.
		/// </summary>
		public bool IsNone
		{
			get { return !hasValue; }
		}

		/// <summary>
		/// The value; throws when there is none.
		/// </summary>
		public T GetValue()
		{
			if (!hasValue)
				throw new InvalidOperationException("No value.");
			return value;
		}

		public static implicit operator Maybe<T>(T value)
		{
			return new Maybe<T>(value);
		}
	}
}
