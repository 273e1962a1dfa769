namespace qbmws
{
	internal interface ISecureChannel : emccm
	{
		bool IsSecure { get; }
	}
}
