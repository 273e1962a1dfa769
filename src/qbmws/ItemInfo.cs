using System;
using Rebex.IO;

namespace qbmws
{
	/// <summary>
	/// What is known of a file system item: kind, attributes, name, length and times. velmc tells
	/// which of the length and times are given; a time left at default(DateTime) is not.
	/// </summary>
	internal class ItemInfo
	{
		public readonly ItemType? Type;

		public readonly ItemAttributes? Attributes;

		public readonly string Name;

		public readonly ItemInfoFields velmc;

		public readonly long mpdoy;

		/// <summary>Creation time.</summary>
		public readonly DateTime kzmjw;

		/// <summary>Last write time.</summary>
		public readonly DateTime dubvz;

		/// <summary>Last access time.</summary>
		public readonly DateTime yapmo;

		public ItemInfo(ItemType? type, ItemAttributes? attributes, string name, long? length, DateTime creationTime, DateTime lastWriteTime, DateTime lastAccessTime)
		{
			Type = type;
			Attributes = attributes;
			Name = name;
			if (length.HasValue)
			{
				mpdoy = length.Value;
				velmc |= ItemInfoFields.nnnup;
			}
			kzmjw = creationTime;
			dubvz = lastWriteTime;
			yapmo = lastAccessTime;
			if (creationTime != default(DateTime))
			{
				velmc |= ItemInfoFields.uuyze;
			}
			if (lastWriteTime != default(DateTime))
			{
				velmc |= ItemInfoFields.zhqef;
			}
			if (lastAccessTime != default(DateTime))
			{
				velmc |= ItemInfoFields.bqyyt;
			}
		}
	}
}
