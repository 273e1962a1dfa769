using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace qbmws
{
	/// <summary>
	/// Named values that stand for an object's state while it is serialized. The owner fills them
	/// just before serialization and reads them back once deserialized.
	/// </summary>
	[Serializable]
	internal class SerializationState
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		[NonSerialized]
		private ISerializationStateOwner owner;

		public SerializationState(ISerializationStateOwner owner)
		{
			this.owner = owner;
		}

		public void SetValue(string name, object value)
		{
			values[name] = value;
		}

		public T GetValue<T>(string name)
		{
			object value;
			return values.TryGetValue(name, out value) ? (T)value : default(T);
		}

		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			values.Clear();
			if (owner != null)
				owner.SaveState(this);
		}

		/// <summary>
		/// Restores the new owner's state from these values and returns fresh data bound to it.
		/// </summary>
		public SerializationState RestoreTo(ISerializationStateOwner newOwner)
		{
			newOwner.LoadState(this);
			return new SerializationState(newOwner);
		}
	}
}
