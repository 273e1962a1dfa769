using System;

namespace qbmws
{
	/// <summary>
	/// Builds the exceptions that argument checks throw.
	/// </summary>
	internal static class ArgumentExceptions
	{
		/// <summary>
		/// An <see cref="ArgumentOutOfRangeException"/> naming the argument and its value.
		/// </summary>
		public static ArgumentOutOfRangeException OutOfRange(string paramName, object actualValue, string message)
		{
			return new ArgumentOutOfRangeException(paramName, actualValue, message);
		}
	}
}
