using System.Runtime.Serialization;
namespace qbmws
{
	internal interface IOwnedItem : IDeserializationCallback
	{
		kvdsx Owner { get; }
		void Attach(kvdsx owner);
		void Detach(kvdsx owner);
	}
}
