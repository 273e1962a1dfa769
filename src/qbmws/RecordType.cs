/*
 * Record codes with gaps at 2 and at 7 to 14; Code15 is the largest.
 */
namespace qbmws
{
	internal enum RecordType
	{
		Code0 = 0,
		Code1 = 1,
		Code3 = 3,
		Code4 = 4,
		Code5 = 5,
		Code6 = 6,
		Code15 = 15,
	}
}
