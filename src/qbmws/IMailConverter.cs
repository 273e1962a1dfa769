/*
 * Synchronous converter with SetInfo and a Close that takes an overwrite flag.
 */
namespace qbmws
{
	internal interface IMailConverter
	{
		void Close(bool overwrite);
		void SetInfo(ItemInfo info);
	}
}
