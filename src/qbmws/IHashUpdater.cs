/*
 * Disposable hash stage that takes its input as a buffer, offset and length.
 */
using System;
namespace qbmws
{
	internal interface IHashUpdater : IHashStage , IDisposable
	{
		void Update(byte[] buffer, int offset, int length);
	}
}
