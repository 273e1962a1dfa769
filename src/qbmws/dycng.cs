using System;

namespace qbmws
{
	/// <summary>
	/// Error in parsing, serializing or converting JSON.
	/// </summary>
	internal class dycng : Exception
	{
		public dycng(string message)
			: base(message)
		{
		}

		public dycng(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
