/*
 * Side of a connection this endpoint plays; Client is zero, the default.
 */
namespace qbmws
{
	internal enum EndpointRole
	{
		Client = 0,
		Server = 1,
	}
}
