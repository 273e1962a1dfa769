using System;

namespace qbmws
{
	/// <summary>
	/// The failure a message writer is stopped with.
	/// </summary>
	internal class MessageWriterException : Exception
	{
	}
}
