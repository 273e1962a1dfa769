/*
 * Async form of IMailConverter: the same SetInfo, with closing returned as a Task.
 */
using System.Threading.Tasks;
namespace qbmws
{
	internal interface IAsyncMailConverter
	{
		void SetInfo(ItemInfo info);
		Task CloseAsync(bool overwrite);
	}
}
