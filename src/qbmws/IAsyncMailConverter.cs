using System.Threading.Tasks;
namespace qbmws
{
	internal interface IAsyncMailConverter
	{
		void Load(ItemInfo inputFile);
		Task ConvertAsync(bool overwrite);
	}
}
