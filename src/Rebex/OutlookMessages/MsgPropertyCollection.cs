using System;
using System.Linq;
using System.Collections.Generic;
using qbmws;

namespace Rebex.OutlookMessages
{
	/// <summary>
	/// Provides lookup table to all message properties (<see cref="MsgProperty"/>).
	/// </summary>
	internal class MsgPropertyCollection : MsgIndexedStorageCollection<MsgProperty>
	{
  		/// <summary>
  		/// One property per tag; the LID and name tables hold lists because several properties may
  		/// share a LID or a name.
  		/// </summary>
  		private readonly Dictionary<MsgPropertyTag, MsgProperty> tagIndex = new Dictionary<MsgPropertyTag, MsgProperty>();
		private readonly Dictionary<MsgPropertyId, MsgIndexedStorageCollection<MsgProperty>> lidIndex = new Dictionary<MsgPropertyId, MsgIndexedStorageCollection<MsgProperty>>();
		/// <summary>
		/// Name lookups ignore case throughout, for adding, reading and removing.
		/// </summary>
		private readonly Dictionary<string, MsgIndexedStorageCollection<MsgProperty>> name8Index = new Dictionary<string, MsgIndexedStorageCollection<MsgProperty>>(StringComparer.OrdinalIgnoreCase);

		#region Methods

		#region Internal

		/// <summary>
		/// Defaults to rejecting duplicate tags.
		/// </summary>
		internal MsgPropertyCollection(IProvider owner) : this(owner, false) {
        }

        /// <summary>
        /// When set, Add accepts a second property with an already indexed tag instead of throwing.
        /// </summary>
        private bool _overwriteExisting;
        internal bool OverwriteExisting
        {
            set { this._overwriteExisting = value; }
            get { return _overwriteExisting; }
        }

        internal MsgPropertyCollection(IProvider owner, bool overwriteExisting) : base(owner)
        {
            _overwriteExisting = overwriteExisting;
        }
		#endregion

		#region Public

		/// <summary>
		/// Checks whether collection contains property with specified tag.
		/// </summary>
		/// <param name="tag">Tag to be checked.</param>
		/// <returns><c>true</c> is collection contains property with given tag, <c>false</c> otherwise.</returns>
		public bool ContainsTag(MsgPropertyTag tag) {
		    return this.tagIndex.ContainsKey(tag);
		}

		/// <summary>
		/// Checks whether collection contains properties with specified LID.
		/// </summary>
		/// <param name="lid">LID to be checked.</param>
		/// <returns><c>true</c> is collection contains any properties with given LID, <c>false</c> otherwise.</returns>
		public bool ContainsLid(MsgPropertyId lid)
		{
		    return this.lidIndex.ContainsKey(lid);
		}

		/// <summary>
		/// The base list and all three lookup tables are cleared together so no index points at a
		/// dropped property.
		/// </summary>
		internal override void Clear()
		{
			base.Clear();
			this.tagIndex.Clear();
			this.lidIndex.Clear();
			this.name8Index.Clear();
		}

		/// <summary>
		/// Takes the property out of the base collection first, since the returned item is what
		/// identifies its index entries.
		/// </summary>
		internal override MsgProperty Remove(int index)
		{
			MsgProperty property = base.Remove(index);
			RemoveFromIndexes(property);
			return property;
		}

		/// <summary>
		/// Indexes are touched only when the base collection really held the property, so removing
		/// an absent one changes nothing.
		/// </summary>
		internal override bool Remove(MsgProperty property)
		{
			bool removed = base.Remove(property);
			if (removed)
				RemoveFromIndexes(property);
			return removed;
		}

		/// <summary>
		/// Keeps the side tables in step after a removal from the base collection. Every property
		/// leaves the tag index; LID and named properties also leave their per-LID or per-name list,
		/// and an emptied list leaves its dictionary.
		/// </summary>
		private void RemoveFromIndexes(MsgProperty property)
		{
			MsgPropertyKind kind = property.Kind;
			this.tagIndex.Remove(property.Tag);

			switch (kind)
			{
				case MsgPropertyKind.Property:
					break;
				case MsgPropertyKind.PropertyCustomLid:
					{
						MsgIndexedStorageCollection<MsgProperty> propertiesByLid;
						if (this.lidIndex.TryGetValue(property.Lid, out propertiesByLid))
						{
							propertiesByLid.Remove(property);
							if (propertiesByLid.Count == 0)
								this.lidIndex.Remove(property.Lid);
						}
						break;
					}
				case MsgPropertyKind.PropertyName8ID:
					{
						MsgIndexedStorageCollection<MsgProperty> propertiesByName;
						if (this.name8Index.TryGetValue(property.Name, out propertiesByName))
						{
							propertiesByName.Remove(property);
							if (propertiesByName.Count == 0)
								this.name8Index.Remove(property.Name);
						}
						break;
					}
			}
		}

		/// <summary>
		/// Removes property based on its <see cref="T:Rebex.OutlookMessages.MsgPropertyTag"/> from collection.
		/// </summary>
		/// <param name="tag">A tag identifying property to be removed.</param>
		public void Remove(MsgPropertyTag tag)
		{
			MsgProperty property;
			// A LID or named property also leaves its list; an absent tag is ignored.
			if (this.tagIndex.TryGetValue(tag, out property))
			{
				base.Remove(property);
				RemoveFromIndexes(property);
			}
		}

		/// <summary>
		/// Removes specified properties from collection.
		/// </summary>
		/// <param name="lid">LID of properties to be removed.</param>
		/// <param name="propertySet"> <see cref="T:Rebex.OutlookMessages.MsgPropertySet"/> of properties to be removed.</param>
		public void Remove(MsgPropertyId lid, MsgPropertySet propertySet)
		{
			MsgIndexedStorageCollection<MsgProperty> properties;
			if (this.lidIndex.TryGetValue(lid, out properties))
			{
				// The index is decremented after each removal so the element shifted into slot i
				// is checked on the next pass.
				for (int i = 0; i < properties.Count; i++)
				{
					MsgProperty property = properties[i];
					// Only properties whose property set matches are removed; others with the same
					// LID stay.
					if (property.NameId.PropertySet == propertySet)
					{
						properties.Remove(i--);
						base.Remove(property);
						this.tagIndex.Remove(property.Tag);
					}
				}
				// An emptied list is dropped so ContainsLid and the LID indexer report it as
				// absent.
				if (properties.Count == 0)
					this.lidIndex.Remove(lid);
			}
		}

		/// <summary>
		/// Removes specified properties from collection.
		/// </summary>
		/// <param name="name">Name of properties to be removed.</param>
		/// <param name="propertySet"> <see cref="T:Rebex.OutlookMessages.MsgPropertySet"/> of properties to be removed.</param>
		public void Remove(string name, MsgPropertySet propertySet)
		{
			MsgIndexedStorageCollection<MsgProperty> properties;
			if (this.name8Index.TryGetValue(name, out properties))
			{
				// Same index step back after removal so no shifted element is skipped.
				for (int i = 0; i < properties.Count; i++)
				{
					MsgProperty property = properties[i];
					if (property.NameId.PropertySet == propertySet)
					{
						properties.Remove(i--);
						base.Remove(property);
						this.tagIndex.Remove(property.Tag);
					}
				}
				// An emptied list is dropped so the name indexer returns null for it.
				if (properties.Count == 0)
					this.name8Index.Remove(name);
			}
		}

		/// <summary>
		/// Shared lookup for the LID and name readers. A null or empty list yields defval.
		/// Otherwise the first property whose data type matches T wins; with none matching,
		/// forceDefault picks defval, else the first property's value is cast to T and that cast
		/// can throw.
		/// </summary>
		private T GetPropertyValue<T>(MsgIndexedStorageCollection<MsgProperty> properties, T defval, bool forceDefault)
		{
			if (properties == null || properties.Count == 0)
				return defval;

			foreach (MsgProperty property in properties)
				if (CsType.IsType<T>(property.DataType, false))
					return (T)property.Value;

			if (forceDefault)
				return defval;

			return (T)properties[0].Value;
		}

	    /// <summary>
	    /// 			Gets value of first property with specified LID.
	    /// 		</summary>
	    /// <typeparam name="T">Type of property value.</typeparam>
	    /// <param name="lid">LID of propeties whose value is to be obtained.</param>
	    /// <returns>
	    /// Value of property with given LID, or the default value of <typeparamref name="T"/> if there is no such property.
	    /// </returns>
	    /// <remarks>
	    /// 			<para>This is a convenience method that allows you to perform more common operations concerning
	    /// 			retrieving propertie's value in a more comfortable way, since you don't have to perform a lookup
	    /// 			and have a hard time checking out the result.
	    /// 		</para>
	    /// 		</remarks>
	    public T GetPropertyValue<T>(MsgPropertyId lid)
	    {
	        // Passing true makes a property of the wrong type yield default(T) rather than a
	        // failed cast.
	        return GetPropertyValue<T>(this[lid], default(T), true);
	    }

	    /// <summary>
	    /// 			Gets value of first property with specified name.
	    /// 		</summary>
	    /// <typeparam name="T">Type of property value.</typeparam>
	    /// <param name="name">Property name.</param>
	    /// <returns>
	    /// Value of property with specified name, or the default value of <typeparamref name="T"/> if there is no such property.
	    /// </returns>
	    /// <remarks>
	    /// 			<para>This is a convenience method that allows you to perform more common operations concerning
	    /// 			retrieving propertie's value in a more comfortable way, since you don't have to perform a lookup
	    /// 			and have a hard time checking out the result.
	    /// 		</para>
	    /// 		</remarks>
	    public T GetPropertyValue<T>(string name)
	    {
	        return GetPropertyValue<T>(this[name], default(T), true);
	    }

	    /// <summary>
	    /// 			Gets value of first property with specified LID, or returns default value if no property with specified LID is present.
	    /// 		</summary>
	    /// <typeparam name="T">Type of property value.</typeparam>
	    /// <param name="lid">LID of properties whose value is to be obtained.</param>
	    /// <returns>
	    /// 			Value of first matching property.
	    /// 		</returns>
	    /// <remarks>
	    /// 			<para>This is a convenience method that allows you to perform more common operations concerning
	    /// 			retrieving propertie's value in a more comfortable way, since you don't have to perform a lookup
	    /// 			and have a hard time checking out the result.</para>
	    /// 		</remarks>
	    public T GetPropertyValueOrDefault<T>(MsgPropertyId lid)
	    {
	        // Passing false means that with no type match the first property's value is cast to T,
	        // which can throw.
	        return GetPropertyValue<T>(this[lid], default(T), false);
	    }

	    /// <summary>
	    /// 			Gets value of first property with specified LID, or returns default value if no property with specified LID is present.
	    /// 		</summary>
	    /// <typeparam name="T">Type of property value.</typeparam>
	    /// <param name="lid">LID of properties whose value is to be obtained.</param>
	    /// <param name="defaultValue">Default value, to be used if no property matching reguirements is present.</param>
	    /// <returns>
	    /// 			Value of first matching property.
	    /// 		</returns>
	    /// <remarks>
	    /// 			<para>This is a convenience method that allows you to perform more common operations concerning
	    /// 			retrieving propertie's value in a more comfortable way, since you don't have to perform a lookup
	    /// 			and have a hard time checking out the result.</para>
	    /// 		</remarks>
	    public T GetPropertyValueOrDefault<T>(MsgPropertyId lid, T defaultValue)
	    {
	        return GetPropertyValue<T>(this[lid], defaultValue, false);
	    }

	    /// <summary>
	    /// 			Gets value of first property with specified name, or returns default value if no property with specified name is present.
	    /// 		</summary>
	    /// <typeparam name="T">Type of property value.</typeparam>
	    /// <param name="name">Name of properties whose value is to be obtained.</param>
	    /// <returns>
	    /// 			Value of first matching property.
	    /// 		</returns>
	    /// <remarks>
	    /// 			<para>This is a convenience method that allows you to perform more common operations concerning
	    /// 			retrieving propertie's value in a more comfortable way, since you don't have to perform a lookup
	    /// 			and have a hard time checking out the result.</para>
	    /// 		</remarks>
	    public T GetPropertyValueOrDefault<T>(string name)
	    {
	        return GetPropertyValue<T>(this[name], default(T), false);
	    }

	    /// <summary>
	    /// 			Gets value of first property with specified name, or returns default value if no property with specified name is present.
	    /// 		</summary>
	    /// <typeparam name="T">Type of property value.</typeparam>
	    /// <param name="name">Name of properties whose value is to be obtained.</param>
	    /// <param name="defaultValue">Default value, to be used if no property matching reguirements is present.</param>
	    /// <returns>
	    /// 			Value of first matching property.
	    /// 		</returns>
	    /// <remarks>
	    /// 			<para>This is a convenience method that allows you to perform more common operations concerning
	    /// 			retrieving propertie's value in a more comfortable way, since you don't have to perform a lookup
	    /// 			and have a hard time checking out the result.</para>
	    /// 		</remarks>
	    public T GetPropertyValueOrDefault<T>(string name, T defaultValue)
	    {
	        return GetPropertyValue<T>(this[name], defaultValue, false);
	    }

	    /// <summary>
	    /// 			Gets value of first property with specified tag.
	    /// 		</summary>
	    /// <typeparam name="T">Type of property value.</typeparam>
	    /// <param name="tag">Tag of property whose value is to be obtained.</param>
	    /// <returns>
	    /// 			Value of first matching property.
	    /// 		</returns>
	    /// <remarks>
	    /// 			<para>This is a convenience method that allows you to perform more common operations concerning
	    /// 			retrieving propertie's value in a more comfortable way, since you don't have to perform a lookup
	    /// 			and have a hard time checking out the result.</para>
	    /// 		</remarks>
	    public T GetPropertyValue<T>(MsgPropertyTag tag)
	    {
	        return GetPropertyValue<T>(tag, default(T));
	    }

	    /// <summary>
	    /// 			Gets value of first property with specified tag.
	    /// 		</summary>
	    /// <typeparam name="T">Type of property value.</typeparam>
	    /// <param name="tag">Tag of property whose value is to be obtained.</param>
	    /// <param name="defaultValue">A value which will be returned when collection does not contain property with given tag.</param>
	    /// <returns>
	    /// 			Value of first matching property.
	    /// 		</returns>
	    /// <remarks>
	    /// 			<para>This is a convenience method that allows you to perform more common operations concerning
	    /// 			retrieving propertie's value in a more comfortable way, since you don't have to perform a lookup
	    /// 			and have a hard time checking out the result.</para>
	    /// 		</remarks>
	    public T GetPropertyValue<T>(MsgPropertyTag tag, T defaultValue)
	    {
	        // A missing tag returns the default; an existing tag is cast to T without a type
	        // check, so a mismatch throws.
	        MsgProperty property = this[tag];
	        if (property == null)
	            return defaultValue;
            return (T)property.Value;
	    }

        public MsgProperty SetProperty<T>(MsgPropertyTag tag, T value, bool forceOverwrite = false)
		{
            // A null value means "delete": the tag is removed and null is returned, so callers can
            // clear a property by setting null.
            if (forceOverwrite || value == null)
            {
                Remove(tag);
            }

            if (value == null)
            {
                return null;
            }

            // With forceOverwrite the tag was just removed, so a lookup is skipped and a new
            // property is always created below.
            MsgProperty propExisting = forceOverwrite ? null : this[tag];
		    if (propExisting != null)
		    {
		        // An existing property is updated in place only when its stored data type matches
		        // T, so a changed type has to go through removal first.
		        if (!CsType.IsType<T>(propExisting.DataType, false))
		        {
		            throw new ArgumentException(
		                "The property already exists and uses different data type. " +
		                "Remove the original property first if changing data type is desired.");
		        }

		        propExisting.Value = value;
		        return propExisting;
		    }

		    string typeName = CsType.GetName<T>();

            // Dispatch is on the type name text, so T must be one of these exact CLR names.
            // Nullable, enum or other types fall to the default branch and throw.
            switch (typeName)
            {
                case "String":          return SetProperty(tag, (string)(object)value);
                case "String[]":        return SetProperty(tag, (string[])(object)value);
                case "Boolean":         return SetProperty(tag, (bool)(object)value);
                case "Int16":           return SetProperty(tag, (Int16)(object)value);
                case "Int16[]":         return SetProperty(tag, (Int16[])(object)value);
                case "Int32":           return SetProperty(tag, (Int32)(object)value);
                case "Int32[]":         return SetProperty(tag, (Int32[])(object)value);
                case "Int64":           return SetProperty(tag, (Int64)(object)value);
                case "Int64[]":         return SetProperty(tag, (Int64[])(object)value);
                case "DateTime":        return SetProperty(tag, (DateTime)(object)value);
                case "DateTime[]":      return SetProperty(tag, (DateTime[])(object)value);
                case "Byte[]":          return SetProperty(tag, (byte[])(object)value);
                case "Byte[][]":        return SetProperty(tag, (byte[][])(object)value);
                case "Guid":            return SetProperty(tag, (Guid)(object)value);
                case "Guid[]":          return SetProperty(tag, (Guid[])(object)value);
                case "Single":          return SetProperty(tag, (float)(object)value);
                case "Single[]":        return SetProperty(tag, (float[])(object)value);
                case "Double":          return SetProperty(tag, (double)(object)value);
                case "Double[]":        return SetProperty(tag, (double[])(object)value);
                default:
                    throw new ArgumentException("Unsupported MSG data type.");
            }
		}

	    public MsgProperty SetProperty<T>(MsgPropertyId lid, MsgPropertySet propertySet, T value)
	    {
	        // Every property with this LID in the given property set is dropped before adding, so
	        // at most one value per LID and set is left from this call.
	        Remove(lid, propertySet);
	        if (value == null)
	            return null;

	        string typeName = CsType.GetName<T>();
	        switch (typeName)
	        {
                // GetNameId maps the LID and property set to a named entry; Set then turns that
                // entry into a tag in the named range.
                case "String":          return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (string)(object)value);
                case "String[]":        return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (string[])(object)value);
                case "Boolean":         return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (bool)(object)value);
                case "Int16":           return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (Int16)(object)value);
                case "Int16[]":         return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (Int16[])(object)value);
                case "Int32":           return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (Int32)(object)value);
                case "Int32[]":         return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (Int32[])(object)value);
                case "Int64":           return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (Int64)(object)value);
                case "Int64[]":         return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (Int64[])(object)value);
                case "DateTime":        return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (DateTime)(object)value);
                case "DateTime[]":      return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (DateTime[])(object)value);
                case "Byte[]":          return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (byte[])(object)value);
                case "Byte[][]":        return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (byte[][])(object)value);
                case "Guid":            return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (Guid)(object)value);
                case "Guid[]":          return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (Guid[])(object)value);
                case "Single":          return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (float)(object)value);
                case "Single[]":        return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (float[])(object)value);
                case "Double":          return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (double)(object)value);
	            case "Double[]":        return Set(this.Owner.CustomPropertyNames.GetNameId(lid, propertySet), (double[])(object)value);
	            default:
	                throw new ArgumentException("Unsupported MSG data type.");
	        }
	    }
		/// <summary>
		/// Named properties take tags from 0x8000 upward by entry number, e.g. entry 5 gives tag
		/// 0x8005.
		/// </summary>
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, string value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, bool value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Int16 value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Int32 value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Int64 value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Double value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Guid value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Decimal value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, DateTime value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, byte[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, string[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Int16[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Int32[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Int64[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Single[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Double[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Guid[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, Decimal[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, DateTime[] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }
		internal MsgProperty Set(MsgCustomPropertyNames.Name8Id name8Id, byte[][] value) { return SetProperty((MsgPropertyTag)(0x8000 + name8Id.Entry), value); }

		#endregion		
		#endregion

		#region Implementation of IndexedStorageCollection<MsgProperty>
		/// <summary>
		/// A tag that is already indexed throws unless OverwriteExisting is set; in that case the
		/// tag index keeps its earlier entry and only the other lists take the new item.
		/// </summary>
		internal override MsgProperty Add(MsgProperty item)
		{
			if (this.tagIndex.ContainsKey(item.Tag))
			{
				if (!this._overwriteExisting)
				    throw new Rebex.Mail.MsgMessageException("Collection already contains specified property (Tag:{0}).", item.Tag);
			}
			else
			{
				this.tagIndex.Add(item.Tag, item);
			}

			// Custom LID and named properties are first added to their own per-LID or per-name
			// list, then fall through to the plain case so every kind also lands in the base
			// collection.
			switch (item.Kind)
			{
				case MsgPropertyKind.PropertyCustomLid:
					if (!this.lidIndex.ContainsKey(item.Lid))
					{
						// The per-LID list is created on first use and shares this collection's
						// owner.
						this.lidIndex.Add(item.Lid, new MsgIndexedStorageCollection<MsgProperty>(Owner));
					}
					this.lidIndex[item.Lid].Add(item);
					goto case MsgPropertyKind.Property;

				case MsgPropertyKind.PropertyName8ID:
					if (!this.name8Index.ContainsKey(item.Name))
					{
						// Names are compared without regard to case, so names differing only in
						// case share one list.
						this.name8Index.Add(item.Name, new MsgIndexedStorageCollection<MsgProperty>(this.Owner));
					}
					this.name8Index[item.Name].Add(item);
					goto case MsgPropertyKind.Property;

				case MsgPropertyKind.Property:
					return base.Add(item);

				// Any kind besides the three handled ones is rejected before anything reaches the
				// base collection, though the tag index entry was already added above.
				default:
					throw new InvalidOperationException("Unknown kind.");
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets first property with specified tag, or <see langword="null"/> if no such property is present.
		/// </summary>
		/// <param name="tag">Tag of property to be obtained.</param>
		public MsgProperty this[MsgPropertyTag tag]
		{
			get
			{
				MsgProperty property;
				// Returns null for an absent tag rather than throwing.
				return this.tagIndex.TryGetValue(tag, out property) ? property : null;
			}
		}

		/// <summary>
		/// Gets collection of all properties with specified lid, or <see langword="null"/> if no such properties are present.
		/// </summary>
		/// <param name="lid">LID of properties to be obtained.</param>
		public  MsgIndexedStorageCollection<MsgProperty> this[MsgPropertyId lid]
		{
			get
			{
				MsgIndexedStorageCollection<MsgProperty> properties;
				// Null means no property with this LID is present; callers reading values treat
				// null like an empty list.
				return this.lidIndex.TryGetValue(lid, out properties) ? properties : null;
			}
		}

		/// <summary>
		/// Gets collection of all properties with specified name, or <see langword="null"/> if no such properties are present.
		/// </summary>
		/// <param name="name">Name of properties to be obtained.</param>
		public MsgIndexedStorageCollection<MsgProperty> this[string name]
		{
			get
			{
				MsgIndexedStorageCollection<MsgProperty> properties;
				// Null means no property with this name is present.
				return this.name8Index.TryGetValue(name, out properties) ? properties : null;
			}
		}

		#endregion

		#region Helper

		public MsgProperty SetProperty(MsgPropertyTag tag, short value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Integer16, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, int value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Integer32, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, long value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Integer64, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, float value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Floating32, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, double value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Floating64, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, decimal value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Currency, value));
		}

		/// <summary>
		/// Same DateTime input as SetProperty but stored with the Time data type instead of Date.
		/// </summary>
		public MsgProperty SetTimeProperty(MsgPropertyTag tag, DateTime value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Time, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, DateTime value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.FloatingTime, value));
		}

		/// <summary>
		/// Stores an int under the Currency data type; the value is passed as given.
		/// </summary>
		public MsgProperty SetCurrencyProperty(MsgPropertyTag tag, int value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Currency, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, bool value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Boolean, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, string value)
		{
			// The string data type code follows the owner's IsUnicode setting, so the same call
			// stores different types per message.
			return Add(new MsgProperty(this, tag, this.Owner.IsUnicode ? MsgPropertyType.String : MsgPropertyType.String8, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, byte[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Binary, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, Guid value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.Guid, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, short[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleInteger16, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, int[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleInteger32, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, long[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleInteger64, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, float[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleFloating32, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, double[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleFloating64, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, decimal[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleCurrency, value));
		}

		/// <summary>
		/// Array form of SetTimeProperty, stored as TimeArray instead of DateArray.
		/// </summary>
		public MsgProperty SetTimeProperty(MsgPropertyTag tag, DateTime[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleTime, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, DateTime[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleFloatingTime, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, Guid[] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleGuid, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, string[] value)
		{
			// The string array type code likewise follows the owner's IsUnicode setting.
			return Add(new MsgProperty(this, tag, this.Owner.IsUnicode ? MsgPropertyType.MultipleString : MsgPropertyType.MultipleString8, value));
		}

		public MsgProperty SetProperty(MsgPropertyTag tag, byte[][] value)
		{
			return Add(new MsgProperty(this, tag, MsgPropertyType.MultipleBinary, value));
		}

		#endregion
	}
}
