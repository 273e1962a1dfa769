namespace qbmws
{
	/// <summary>
	/// Marks a key whose private part can be exported.
	/// </summary>
	internal interface IExportablePrivateKey
	{
	}
}
