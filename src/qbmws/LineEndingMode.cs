/*
 * Line ending choice: Native is the zero default, followed by Lf and CrLf.
 */
namespace qbmws
{
	internal enum LineEndingMode
	{
		Native = 0,
		Lf = 1,
		CrLf = 2,
	}
}
