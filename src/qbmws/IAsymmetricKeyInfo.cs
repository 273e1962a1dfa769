/*
 * Read-only description of an asymmetric key: its name, Rebex algorithm id and size.
 */
using Rebex.Security.Cryptography;
namespace qbmws
{
	internal interface IAsymmetricKeyInfo
	{
		string AlgorithmName { get; }
		AsymmetricKeyAlgorithmId AlgorithmId { get; }
		int KeySize { get; }
	}
}
