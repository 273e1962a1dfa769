/*
 * Gives channel bindings by ChannelBindingKind or by the framework's ChannelBindingType, with a
 * matching Has method for each that tests availability.
 */
using System.Security.Authentication.ExtendedProtection;
using Rebex.Security.Authentication;
namespace qbmws
{
	internal interface IChannelBindingSource
	{
		ChannelBinding GetBinding(ChannelBindingKind kind);
		bool HasBinding(ChannelBindingKind kind);
		ChannelBinding GetChannelBinding(ChannelBindingType bindingType);
		bool HasChannelBinding(ChannelBindingType bindingType);
	}
}
