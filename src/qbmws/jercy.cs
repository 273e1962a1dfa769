namespace qbmws
{
	/// <summary>
	/// A value that may be absent.
	/// </summary>
	internal struct jercy<T0>
	{
		/// <summary>
		/// No value.
		/// </summary>
		public static readonly jercy<T0> kdphv = default(jercy<T0>);

		private readonly T0 value;

		private readonly bool hasValue;

		public jercy(T0 value)
		{
			this.value = value;
			this.hasValue = true;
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
		public T0 mmrqp()
		{
			if (!hasValue)
			{
				throw new System.InvalidOperationException("No value is present.");
			}
			return value;
		}

		public static implicit operator jercy<T0>(T0 value)
		{
			return new jercy<T0>(value);
		}
	}
}
