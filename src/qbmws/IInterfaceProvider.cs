/*
 * Hands out an object of a requested interface type, chosen by the type argument.
 */
namespace qbmws
{
	internal interface IInterfaceProvider
	{
		TInterface GetInterface<TInterface>() where TInterface : class;
	}
}
