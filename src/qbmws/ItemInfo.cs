using System;
using Rebex.IO;

namespace qbmws
{
	/// <summary>
	/// What is known of a file system item: kind, attributes, name, length and times. Fields tells
	/// which of the length and times are given; a time left at default(DateTime) is not.
	/// </summary>
	internal class ItemInfo
	{
		public readonly ItemType? Type;

		public readonly ItemAttributes? Attributes;

		public readonly string Name;

		public readonly ItemInfoFields Fields;

		public readonly long Length;

		/// <summary>Creation time.</summary>
		public readonly DateTime CreationTime;

		/// <summary>Last write time.</summary>
		public readonly DateTime LastWriteTime;

		/// <summary>Last access time.</summary>
		public readonly DateTime LastAccessTime;

		public ItemInfo(ItemType? type, ItemAttributes? attributes, string name, long? length, DateTime creationTime, DateTime lastWriteTime, DateTime lastAccessTime)
		{
			Type = type;
			Attributes = attributes;
			Name = name;
			if (length.HasValue)
			{
				Length = length.Value;
				Fields |= ItemInfoFields.Length;
			}
			CreationTime = creationTime;
			LastWriteTime = lastWriteTime;
			LastAccessTime = lastAccessTime;
			if (creationTime != default(DateTime))
			{
				Fields |= ItemInfoFields.CreationTime;
			}
			if (lastWriteTime != default(DateTime))
			{
				Fields |= ItemInfoFields.LastWriteTime;
			}
			if (lastAccessTime != default(DateTime))
			{
				Fields |= ItemInfoFields.LastAccessTime;
			}
		}
	}
}
