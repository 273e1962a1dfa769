using Rebex.Security.Authentication;
namespace qbmws
{
	internal interface IChannelBindingSource
	{
		ChannelBinding GetBinding(xgqhg kind);
		bool HasBinding(xgqhg kind);
		ChannelBinding GetChannelBinding(ChannelBindingType bindingType);
		bool HasChannelBinding(ChannelBindingType bindingType);
	}
}
