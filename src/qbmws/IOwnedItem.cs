/*
 * Item that attaches to and detaches from a SerializationState owner and also gets the
 * deserialization callback.
 */
using System.Runtime.Serialization;
namespace qbmws
{
	internal interface IOwnedItem : IDeserializationCallback
	{
		SerializationState Owner { get; }
		void Attach(SerializationState owner);
		void Detach(SerializationState owner);
	}
}
