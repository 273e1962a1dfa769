using System;
namespace qbmws
{
	internal interface IHashFinalizer : navkb , IDisposable
	{
		int Finish(byte[] output, int offset);
	}
}
