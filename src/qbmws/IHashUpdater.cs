using System;
namespace qbmws
{
	internal interface IHashUpdater : navkb , IDisposable
	{
		void Update(byte[] buffer, int offset, int length);
	}
}
