/*
 * Default reply options as raw value 2 of Rebex MailReplyOptions.
 */
using Rebex.Mail;
namespace qbmws
{
	internal static class ReplyDefaults
	{
		public const MailReplyOptions DefaultReplyOptions = (MailReplyOptions)2;
	}
}
