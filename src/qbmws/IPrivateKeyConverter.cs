/*
 * Converts private keys to and from PrivateKeyInfo, each way taking a password string.
 */
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
	internal interface IPrivateKeyConverter
	{
		PrivateKeyInfo ExportPrivateKey(IExportablePrivateKey key, string password);
		IImportedPrivateKey ImportPrivateKey(PrivateKeyInfo info, string password);
	}
}
