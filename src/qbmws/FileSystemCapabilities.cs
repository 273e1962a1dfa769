using System;

namespace qbmws
{
	/// <summary>
	/// What a file system provider can do.
	/// </summary>
	[Flags]
	internal enum FileSystemCapabilities
	{
	}
}
