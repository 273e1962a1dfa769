/*
 * Disposable hash stage that writes its result into output at offset and returns an int.
 */
using System;
namespace qbmws
{
	internal interface IHashFinalizer : IHashStage , IDisposable
	{
		int Finish(byte[] output, int offset);
	}
}
