/*
 * Stages from Initial (0) through Finished (5), with values rising in declaration order.
 */
namespace qbmws
{
	internal enum OperationStage
	{
		Initial = 0,
		Started = 1,
		Negotiating = 2,
		Authenticating = 3,
		Transferring = 4,
		Finished = 5,
	}
}
