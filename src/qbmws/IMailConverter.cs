namespace qbmws
{
	internal interface IMailConverter
	{
		void Convert(bool overwrite);
		void Load(ItemInfo inputFilePath);
	}
}
