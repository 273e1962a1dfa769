using System;
using System.IO;
using System.Text;
using Rebex.Mime;
using qbmws;

namespace Rebex.Mail
{
	/// <summary>
	/// An e-mail message that is loaded from and saved to a file in MIME or Outlook .msg format.
	/// </summary>
	internal class MailMessage
	{
		private const int BufferSize = 65536;

		private MimeMessage mime = new MimeMessage();

		static MailMessage()
		{
			// charsets such as windows-1252 and iso-2022-jp
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		/// <summary>
		/// The message as a MIME entity tree.
		/// </summary>
		internal MimeMessage Mime
		{
			get { return mime; }
		}

		/// <summary>
		/// Loads the message from a file. Any failure is reported as a MailException.
		/// </summary>
		public void Load(string path)
		{
			try
			{
				MimeMessage message = MsgMimeConverter.Load(path);
				if (message == null)
				{
					message = new MimeMessage();
					message.Load(File.OpenRead(path), false, BufferSize);
				}
				mime = message;
			}
			catch (Exception ex) when (!(ex is MailException))
			{
				throw MailErrors.CreateMailException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Saves the message to a file in the given format. Any failure is reported as a MailException.
		/// </summary>
		public void Save(string path, MailFormat format)
		{
			try
			{
				switch (format)
				{
					case MailFormat.Mime:
						using (FileStream output = File.Create(path))
							mime.Save(output);
						break;
					case MailFormat.OutlookMsg:
						using (FileStream output = File.Create(path))
							MsgMimeConverter.Save(mime, output);
						break;
					default:
						throw new NotSupportedException(Invariant.Format("Format '{0}' is not supported.", format));
				}
			}
			catch (Exception ex) when (!(ex is MailException))
			{
				throw MailErrors.CreateMailException(ex.Message, ex);
			}
		}
	}
}
