using System;

namespace qbmws
{
	/// <summary>
	/// Error in parsing, serializing or converting JSON.
	/// </summary>
	internal class JsonException : Exception
	{
		public JsonException(string message)
			: base(message)
		{
		}

		public JsonException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
