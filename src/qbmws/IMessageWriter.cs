/*
 * Writer with Begin, Write, Complete and Fail; CreateChild returns a nested writer that takes the
 * same severity, final flag and length as Begin.
 */
namespace qbmws
{
	internal interface IMessageWriter
	{
		void Begin(SeverityCode severity, bool isFinal, int length);
		IMessageWriter CreateChild(SeverityCode severity, bool isFinal, int length);
		void Write(byte[] buffer, int offset, int count);
		void Complete();
		void Fail(MessageWriterException exception);
	}
}
