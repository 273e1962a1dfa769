using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MailConverter;
using qbmws;

namespace Rebex.OutlookMessages
{
	/// <summary>
	/// The named-property map of a message file [MS-OXMSG 2.2.3]: entry n gives tag 0x8000 + n a
	/// LID or a string name within a property set.
	/// </summary>
	internal class MsgCustomPropertyNames
	{
		internal const string StorageName = "__nameid_version1.0";

		/// <summary>
		/// Property set GUIDs in the order of <see cref="MsgPropertySet"/>.
		/// </summary>
		private static readonly Guid[] SetGuids =
		{
			Guid.Empty,
			new Guid("00020328-0000-0000-C000-000000000046"), new Guid("00020329-0000-0000-C000-000000000046"),
			new Guid("00020386-0000-0000-C000-000000000046"), new Guid("00062008-0000-0000-C000-000000000046"),
			new Guid("00062004-0000-0000-C000-000000000046"), new Guid("00062002-0000-0000-C000-000000000046"),
			new Guid("6ED8DA90-450B-101B-98DA-00AA003F1305"), new Guid("0006200A-0000-0000-C000-000000000046"),
			new Guid("41F28F13-83F4-4114-A584-EEDB5A6B0BFF"), new Guid("0006200E-0000-0000-C000-000000000046"),
			new Guid("00062041-0000-0000-C000-000000000046"), new Guid("00062003-0000-0000-C000-000000000046"),
			new Guid("4442858E-A9E3-4E80-B900-317A210CC15B"), new Guid("71035549-0739-4DCB-9163-00F0580DBBDF"),
			new Guid("00062040-0000-0000-C000-000000000046"), new Guid("11000E07-B51B-40D6-AF21-CAA85EDAB1D0"),
			new Guid("96357F7F-59E1-47D0-99A7-46515C183B54"), new Guid("00062013-0000-0000-C000-000000000046"),
			new Guid("00062014-0000-0000-C000-000000000046"),
		};

		internal class Name8Id
		{
			public readonly int Entry;
			public readonly MsgPropertyId Lid;
			public readonly string Name;
			public readonly MsgPropertySet PropertySet;

			internal Name8Id(int entry, MsgPropertyId lid, string name, MsgPropertySet propertySet)
			{
				Entry = entry;
				Lid = lid;
				Name = name;
				PropertySet = propertySet;
			}
		}

		private readonly List<Name8Id> names = new List<Name8Id>();

		/// <summary>
		/// Returns the entry for the LID in the property set, adding one when there is none.
		/// </summary>
		internal Name8Id GetNameId(MsgPropertyId lid, MsgPropertySet propertySet)
		{
			foreach (Name8Id n in names)
			{
				if (n.Name == null && n.Lid == lid && n.PropertySet == propertySet)
					return n;
			}
			Name8Id added = new Name8Id(names.Count, lid, null, propertySet);
			names.Add(added);
			return added;
		}

		internal Name8Id Find(int entry)
		{
			return entry < names.Count ? names[entry] : null;
		}

		/// <summary>
		/// Writes the GUID, entry and string streams; all three are written even when empty.
		/// </summary>
		internal void Write(CompoundFileWriter writer)
		{
			MemoryStream guids = new MemoryStream(), entries = new MemoryStream(), strings = new MemoryStream();
			BinaryWriter e = new BinaryWriter(entries), s = new BinaryWriter(strings);
			List<MsgPropertySet> guidOrder = new List<MsgPropertySet>();
			foreach (Name8Id n in names)
			{
				// GUID index 1 is PS_MAPI and 2 PS_PUBLIC_STRINGS; others index the GUID stream from 3.
				int guidIndex = (int)n.PropertySet;
				if (n.PropertySet != MsgPropertySet.Mapi && n.PropertySet != MsgPropertySet.PublicStrings)
				{
					if (!guidOrder.Contains(n.PropertySet))
					{
						guidOrder.Add(n.PropertySet);
						guids.Write(SetGuids[(int)n.PropertySet].ToByteArray(), 0, 16);
					}
					guidIndex = 3 + guidOrder.IndexOf(n.PropertySet);
				}
				if (n.Name == null)
				{
					e.Write((int)n.Lid);
					e.Write((n.Entry << 16) | (guidIndex << 1));
				}
				else
				{
					e.Write((int)strings.Length);
					e.Write((n.Entry << 16) | (guidIndex << 1) | 1);
					byte[] name = Encoding.Unicode.GetBytes(n.Name);
					s.Write(name.Length);
					s.Write(name);
					s.Write(new byte[(4 - name.Length % 4) % 4]);
				}
			}
			writer.AddStorage(StorageName);
			writer.AddStream(StorageName + "/__substg1.0_00020102", guids.ToArray());
			writer.AddStream(StorageName + "/__substg1.0_00030102", entries.ToArray());
			writer.AddStream(StorageName + "/__substg1.0_00040102", strings.ToArray());
		}

		/// <summary>
		/// Loads the map from the named-property storage of a file; a file without one has no names.
		/// </summary>
		internal void Read(CompoundFileReader reader)
		{
			if (reader.FindEntry(StorageName) == null)
				return;
			byte[] guids = reader.GetEntry(StorageName + "/__substg1.0_00020102", true).Data;
			byte[] entries = reader.GetEntry(StorageName + "/__substg1.0_00030102", true).Data;
			byte[] strings = reader.GetEntry(StorageName + "/__substg1.0_00040102", true).Data;
			for (int i = 0; i + 8 <= entries.Length; i += 8)
			{
				int id = BitConverter.ToInt32(entries, i);
				int info = BitConverter.ToInt32(entries, i + 4);
				int guidIndex = (info & 0xFFFF) >> 1;
				MsgPropertySet set = (MsgPropertySet)guidIndex;
				if (guidIndex >= 3)
				{
					int at = (guidIndex - 3) * 16;
					set = at + 16 <= guids.Length ? (MsgPropertySet)Math.Max(0, Array.IndexOf(SetGuids, new Guid(new ReadOnlySpan<byte>(guids, at, 16)))) : MsgPropertySet.None;
				}
				string name = null;
				if ((info & 1) != 0)
				{
					if (id < 0 || id + 4 > strings.Length)
						throw new CompoundFileException("Named property string offset {0} is past the end of the string stream.", id);
					name = Encoding.Unicode.GetString(strings, id + 4, Math.Min(BitConverter.ToInt32(strings, id), strings.Length - id - 4));
				}
				names.Add(new Name8Id(names.Count, (MsgPropertyId)id, name, set));
			}
		}
	}
}
