using System;
using System.IO;

namespace qbmws
{
	/// <summary>
	/// An addr-spec: the user part (User) and the host part (Host) of an e-mail address.
	/// </summary>
	[Serializable]
	internal class AddressSpec
	{
		private readonly string user;
		private readonly string host;

		public AddressSpec(string address)
		{
			int at = address.LastIndexOf('@');
			if (at < 0)
			{
				user = address;
			}
			else
			{
				user = address.Substring(0, at);
				host = address.Substring(at + 1);
			}
		}

		public string User
		{
			get { return user; }
		}

		public string Host
		{
			get { return host; }
		}

		public override string ToString()
		{
			return host == null ? user : user + "@" + host;
		}

		/// <summary>
		/// Writes the address, within angle brackets when angle is set.
		/// </summary>
		public void Write(TextWriter writer, bool angle)
		{
			writer.Write(angle ? "<" + ToString() + ">" : ToString());
		}
	}
}
