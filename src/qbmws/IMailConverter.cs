namespace qbmws
{
	internal interface IMailConverter
	{
		void Convert(bool overwrite);
		void Load(hreka inputFilePath);
	}
}
