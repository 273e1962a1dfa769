using System;
using Rebex.IO;

namespace qbmws
{
	/// <summary>
	/// What is known of a file system item: kind, attributes, name, length and times. velmc tells
	/// which of the length and times are given; a time left at default(DateTime) is not.
	/// </summary>
	internal class hreka
	{
		public readonly ItemType? Type;

		public readonly denez? Attributes;

		public readonly string Name;

		public readonly wdncu velmc;

		public readonly long mpdoy;

		/// <summary>Creation time.</summary>
		public readonly DateTime kzmjw;

		/// <summary>Last write time.</summary>
		public readonly DateTime dubvz;

		/// <summary>Last access time.</summary>
		public readonly DateTime yapmo;

		public hreka(ItemType? type, denez? attributes, string name, long? length, DateTime creationTime, DateTime lastWriteTime, DateTime lastAccessTime)
		{
			Type = type;
			Attributes = attributes;
			Name = name;
			if (length.HasValue)
			{
				mpdoy = length.Value;
				velmc |= wdncu.nnnup;
			}
			kzmjw = creationTime;
			dubvz = lastWriteTime;
			yapmo = lastAccessTime;
			if (creationTime != default(DateTime))
			{
				velmc |= wdncu.uuyze;
			}
			if (lastWriteTime != default(DateTime))
			{
				velmc |= wdncu.zhqef;
			}
			if (lastAccessTime != default(DateTime))
			{
				velmc |= wdncu.bqyyt;
			}
		}
	}
}
