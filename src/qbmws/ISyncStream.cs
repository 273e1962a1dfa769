/*
 * The synchronous stream that FileSystemBase.Open returns: it has a known length and seeks from a
 * FileMoveMethod origin.
 */
namespace qbmws
{
	internal interface ISyncStream : IMailConverter
	{
		long Length { get; }
		int Read(byte[] buffer, int offset, int count);
		void Write(byte[] buffer, int offset, int count);
		long Seek(FileMoveMethod origin, long offset);
		void Flush();
	}
}
