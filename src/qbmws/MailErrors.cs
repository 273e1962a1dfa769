/*
 * Factory helpers that wrap a message and inner exception in MailException, one typed as
 * MailException and one as Exception.
 */
using System;
using Rebex.Mail;
namespace qbmws {
	internal static class MailErrors {
		internal static MailException CreateMailException(string message, Exception inner) {
			return new MailException(message, inner);
		}

		internal static Exception CreateException(string message, Exception inner) {
			return new MailException(message, inner);
		}
	}
}
