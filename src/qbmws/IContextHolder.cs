/*
 * Exposes one read-only IContext from the implementing object.
 */
namespace qbmws
{
	internal interface IContextHolder
	{
		IContext Context { get; }
	}
}
