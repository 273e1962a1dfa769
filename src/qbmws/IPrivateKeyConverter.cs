using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
	internal interface IPrivateKeyConverter
	{
		PrivateKeyInfo ExportPrivateKey(igfis key, string password);
		moopa ImportPrivateKey(PrivateKeyInfo info, string password);
	}
}
