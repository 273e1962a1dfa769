using System;
using System.Collections.Generic;
using System.IO;
using qbmws;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// The addresses of a From, To, Cc, Bcc, Reply-To or Sender header.
	/// </summary>
	[Serializable]
	internal sealed class MailAddressCollection : HeaderValueCollection, IEnumerable<MailAddress>
	{
		public MailAddressCollection() : base(typeof(MailAddress))
		{
		}

		public new IEnumerator<MailAddress> GetEnumerator()
		{
			return ObjectListHelper.Cast<MailAddress>(this).GetEnumerator();
		}

		public override string ToString()
		{
			return string.Join(", ", ObjectListHelper.Cast<MailAddress>(this));
		}

		public override void Encode(TextWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("writer");
			bool first = true;
			foreach (MailAddress address in this)
			{
				if (!first)
				{
					writer.Write(',');
					HeaderEncoder.WrapLine(writer);
				}
				first = false;
				address.Encode(writer);
			}
		}

		/// <summary>
		/// Reads addresses separated by commas or semicolons. A group ("name: a, b;") gives its members.
		/// </summary>
		internal static IHeader Parse(MimeParser reader)
		{
			MailAddressCollection list = new MailAddressCollection();
			while (true)
			{
				reader.SkipSymbols(',', ';');
				if (reader.IsEnd)
					break;
				int start = reader.Position;
				string text = reader.UnwrappedText;
				int colon = text.IndexOf(':', start);
				int at = text.IndexOfAny(new[] { '@', '<', '"' }, start);
				if (colon >= 0 && (at < 0 || colon < at))
				{
					// group name
					reader.Position = colon + 1;
					continue;
				}
				list.Add(new MailAddress(reader));
			}
			return list;
		}
	}
}
