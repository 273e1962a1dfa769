/*
 * Entry kind codes from 0 to 6; 3 has no member, though casting 3 still compiles.
 */
namespace qbmws
{
	internal enum EntryKind
	{
		Code0 = 0,
		Code1 = 1,
		Code2 = 2,
		Code4 = 4,
		Code5 = 5,
		Code6 = 6,
	}
}
