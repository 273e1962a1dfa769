/*
 * Hands out the items that FileSystemBase.List finds, one ItemInfo per GetNext call.
 */
namespace qbmws
{
	internal interface IExtensionHolder : IMailConverter
	{
		ItemInfo GetNext();
	}
}
