using System;

namespace qbmws
{
	/// <summary>
	/// Attributes of a file system item; the bits are those of System.IO.FileAttributes.
	/// </summary>
	[Flags]
	internal enum ItemAttributes
	{
	}
}
