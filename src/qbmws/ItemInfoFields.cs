using System;

namespace qbmws
{
	/// <summary>
	/// The values an ItemInfo carries.
	/// </summary>
	[Flags]
	internal enum ItemInfoFields
	{
		/// <summary>Creation time.</summary>
		CreationTime = 1,
		/// <summary>Last write time.</summary>
		LastWriteTime = 2,
		/// <summary>Last access time.</summary>
		LastAccessTime = 4,
		/// <summary>Length.</summary>
		Length = 8,
	}
}
