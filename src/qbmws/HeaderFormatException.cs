using System;

namespace qbmws
{
	/// <summary>
	/// Thrown when a value in a mail header, such as a time zone name, cannot be understood.
	/// </summary>
	internal class HeaderFormatException : FormatException
	{
		public HeaderFormatException(string message)
			: base(message)
		{
		}
	}
}
