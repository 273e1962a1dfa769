/*
 * None, Fast or Best; None is zero and therefore the default.
 */
namespace qbmws
{
	internal enum PackingMode
	{
		None = 0,
		Fast = 1,
		Best = 2,
	}
}
