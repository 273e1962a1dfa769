using System;

namespace Rebex.Mime
{
#if MINILIB
	[Serializable]
	internal class MimeParsingHeaderEventArgs : EventArgs
	{
		private readonly string __name;
		private string __raw;

		public string Name { get { return __name; } }

		public string Raw
		{
			get { return __raw; }
			set { __raw = value; }
		}

		internal MimeParsingHeaderEventArgs(string name, string raw)
		{
			__name = name;
			Raw = raw;
		}
	}
#endif
}
