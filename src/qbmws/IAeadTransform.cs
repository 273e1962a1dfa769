using System;
namespace qbmws
{
	internal interface IAeadTransform : IDisposable
	{
		int Process(pqotd<byte> source, pqotd<byte> nonce, pqotd<byte> ad, pqotd<byte> key, pqotd<byte> destination);
	}
}
