/*
 * Sparse numeric status codes listed out of numeric order; zero has no member, so the default
 * matches none of them.
 */
namespace qbmws
{
	internal enum StatusCode
	{
		Code125 = 125,
		Code4105 = 4105,
		Code4115 = 4115,
		Code3098 = 3098,
		Code3103 = 3103,
		Code3586 = 3586,
		Code3587 = 3587,
		Code3588 = 3588,
		Code3613 = 3613,
		Code4094 = 4094,
		Code12289 = 12289,
		Code12295 = 12295,
		Code14081 = 14081,
		Code14087 = 14087,
		Code14094 = 14094,
		Code14098 = 14098,
	}
}
