using System.Threading.Tasks;
namespace qbmws
{
	internal interface IAsyncMailConverter
	{
		void Load(hreka inputFile);
		Task ConvertAsync(bool overwrite);
	}
}
