namespace qbmws
{
	internal interface IExtensionHolder : IMailConverter
	{
		hreka GetExtension();
	}
}
