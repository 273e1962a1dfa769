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
		uuyze = 1,
		/// <summary>Last write time.</summary>
		zhqef = 2,
		/// <summary>Last access time.</summary>
		bqyyt = 4,
		/// <summary>Length.</summary>
		nnnup = 8,
	}
}
