using qbmws;

namespace Rebex.OutlookMessages
{
	/// <summary>
	/// One MAPI property: its tag (the property id), data type and value. Tags from 0x8000 up are
	/// named properties; their LID or name and property set come from the owner's named-property map.
	/// </summary>
	internal class MsgProperty
	{
		private readonly MsgPropertyTag tag;
		private readonly MsgPropertyType dataType;
		private readonly MsgCustomPropertyNames.Name8Id name;
		private object value;

		internal MsgProperty(MsgPropertyCollection owner, MsgPropertyTag tag, MsgPropertyType dataType, object value)
		{
			this.tag = tag;
			this.dataType = dataType;
			this.value = value;
			if ((int)tag >= 0x8000)
				this.name = owner.Owner.CustomPropertyNames.Find((int)tag - 0x8000);
		}

		public MsgPropertyTag Tag
		{
			get { return this.tag; }
		}

		public MsgPropertyType DataType
		{
			get { return this.dataType; }
		}

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		/// <summary>
		/// A named tag whose entry is missing from the map counts as a plain property.
		/// </summary>
		public MsgPropertyKind Kind
		{
			get
			{
				if (this.name == null)
					return MsgPropertyKind.Property;
				return this.name.Name == null ? MsgPropertyKind.PropertyCustomLid : MsgPropertyKind.PropertyName8ID;
			}
		}

		public MsgPropertyId Lid
		{
			get { return this.name == null ? 0 : this.name.Lid; }
		}

		public string Name
		{
			get { return this.name == null ? null : this.name.Name; }
		}

		public MsgCustomPropertyNames.Name8Id NameId
		{
			get { return this.name; }
		}
	}
}
