using System;
using Rebex.Mime.Headers;

namespace Rebex.Mime
{
#if MINILIB
	[Serializable]
	internal class MimeUnparsableHeaderEventArgs : EventArgs
	{
		private readonly string __name;
		private readonly string __raw;
		private readonly MimeException __error;

		private bool __ignore;
		private IHeader __header;

		private readonly MimeUnparsableHeaderSeverity __severity;
		private readonly MimeUnparsableHeaderStatus __status;


		public string Name { get { return __name; } }
		public string Raw { get { return __raw; } }
		public MimeException Error { get { return __error; } }

		public bool Ignore
		{
			get { return __ignore; }
			set { __ignore = value; }
		}

		internal IHeader Header { get { return __header; } }

		public MimeUnparsableHeaderSeverity Severity { get { return __severity; } }
		public MimeUnparsableHeaderStatus Status { get { return __status; } }

		public void SetHeaderValue(IHeader value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			__header = value.Clone();
			__ignore = true;
		}

		internal MimeUnparsableHeaderEventArgs(string name, string raw, MimeException error, MimeUnparsableHeaderSeverity severity, MimeUnparsableHeaderStatus status)
		{
			__name = name;
			__raw = raw;
			__error = error;

			__severity = severity;
			__status = status;
		}
	}
#endif
}
