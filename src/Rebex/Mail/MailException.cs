/*
 * Declares an internal, serializable mail exception whose constructors pass the message and inner
 * exception to Exception, with a fixed default message when none is given.
 */
using System;
using System.Runtime.Serialization;
namespace Rebex.Mail {
	[Serializable]
	internal class MailException : Exception {
		public MailException()
			: base("Unspecified mail error.")
		{
		}

		public MailException(string message)
			: base(message) {
		}

		public MailException(string message, Exception inner)
			: base(message, inner) {
		}

		protected MailException(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) {
		}
	}
}
