using System;
using System.Diagnostics.CodeAnalysis;
using qbmws;
using System.IO;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// Represents Return-Path header (see <see cref="RfcReference">RFC 5322</see>), usually used together with <see cref="MailAddress"/> class.
	/// </summary>
	/// <seealso cref="Rebex.Mime.MimeMessage.ReturnPath"/>
	/// <see cref="RfcReference">RFC 5322</see>
	[Serializable]
	internal class ReturnPath : IHeader
	{
		readonly AddressSpec value;


		/// <summary>
		/// Initializes a new instance of the <see cref="ReturnPath"/> class.
		/// </summary>
		/// <param name="address">The SMTP envelope sender address.</param>
		/// <remarks>
		/// <P>
		/// If a message is delivered using <see cref="Rebex.Mail.Pop3.Pop3Client">
		/// Pop3Client</see>, the property is typically filled with the value
		/// of the SMTP envelope sender address that was used when sending the message.
		/// </P>
		/// </remarks>
		/// <exception cref="ArgumentNullException">Value of the <b>address</b> argument is <b>null</b>.</exception>
		/// <exception cref="ArgumentException">value of the <b>address</b> contains control characters or other invalid input.</exception>
		public ReturnPath(string address)
		{
			// The argument is replaced by what the check returns, so the stored address is that
			// result rather than the raw input.
			address = MimeSyntax.TrimNonEmpty(address, "address");
			this.value = new AddressSpec(address);
		}


		private ReturnPath(AddressSpec value)
		{
			this.value = value;
		}


		/// <summary>
		/// Copies the object.
		/// </summary>
		/// <returns>A new copy of the object.</returns>
		public IHeader Clone()
		{
			// The new header gets the same AddressSpec instance, not a copy.
			return new ReturnPath(value);
		}


		/// <summary>
		/// Gets the address part of the represented SMTP envelope sender.
		/// </summary>
		/// <value>The addr-spec value of the value.</value>
		public string Address
		{
			get { return value.ToString(); }
		}


		/// <summary>
		/// Gets the user-part of the represented SMTP envelope sender.
		/// </summary>
		/// <value>The local-part value of the value, or an empty string if not available.</value>
		/// <remarks>
		/// In the value "&lt;address@example.org&gt;" the user-part is "address".
		/// </remarks>
		public string User
		{
			// A missing user-part becomes an empty string, so callers never get null here.
			get { return value.User ?? "";  }
		}


		/// <summary>
		/// Gets the host-part of the represented SMTP envelope sender.
		/// </summary>
		/// <value>The domain value of the value, or an empty string if not available.</value>
		/// <remarks>
		/// In the value "&lt;address@example.org&gt;" the host-part is "example.org".
		/// </remarks>
		public string Host
		{
			// A missing host-part becomes an empty string, so callers never get null here.
			get { return value.Host ?? ""; }
		}


		/// <include file='termsof.xml' path='docs/doc[@for="object.ToString"]/*' />
		public override string ToString()
		{
			return value.ToString();
		}


		/// <summary>
		/// Encodes this header to the MIME.
		/// </summary>
		/// <param name="writer">A TextWriter where value is written to.</param>
		/// <exception cref="ArgumentNullException">Parameter <B>writer</B> is <B>null</B>.</exception>
		public void Encode(TextWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			value.Write(writer, true);
		}


		// static methods

		private static AddressSpec ReadAddress(qbmws.MimeParser reader)
		{
			// The whole MailAddress is parsed, but only its AddressSpec part is kept for this header.
			return new MailAddress(reader).AddressSpec;
		}

		internal static IHeader Parse(qbmws.MimeParser reader)
		{
			// Parsed values go through the private constructor and skip the check in the public
			// one.
			return new ReturnPath(ReadAddress(reader));
		}
	}
}
