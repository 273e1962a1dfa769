using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// Represents a MIME version header (see <see cref="RfcReference">MIME version</see>).
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "\"Version\" is part of the protocol name.")]
	internal class MimeVersion : IHeader
	{
		int major;
		int minor;


		/// <summary>
		/// Creates a new version header with specified major and minor revision.
		/// </summary>
		/// <param name="major">Major version number.</param>
		/// <param name="minor">Minor version number.</param>
		/// <exception cref="ArgumentOutOfRangeException"><B>major</B> is not between 1 and 9 inclusive, or <B>minor</B> is not between 0 and 9 inclusive.</exception>
		public MimeVersion(int major, int minor)
		{
			// Each part is a single digit, which matches what Parse can build from one character
			// each, so parsed values always pass these checks.
			if (major < 1 || major > 9)
				throw new ArgumentOutOfRangeException("major");
			if (minor < 0 || minor > 9)
				throw new ArgumentOutOfRangeException("minor");

			this.major = major;
			this.minor = minor;
		}


		/// <summary>
		/// Copies the object.
		/// </summary>
		/// <returns>A new copy of the object.</returns>
		public IHeader Clone()
		{
			return new MimeVersion(major, minor);
		}


		/// <summary>
		/// Gets the major version number.
		/// </summary>
		/// <value>The major version number.</value>
		public int Major
		{
			get { return major; }
		}


		/// <summary>
		/// Gets the minor version number.
		/// </summary>
		/// <value>The minor version number.</value>
		public int Minor
		{
			get { return minor; }
		}


		/// <summary>
		/// Returns the string representation of this object.
		/// </summary>
		/// <returns>String representation of this object.</returns>
		public override string ToString()
		{
			// Both parts are single digits, so the text is always three characters; 1 and 0 give
			// "1.0".
			return major + "." + minor;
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

			writer.Write(ToString());
		}


		// static methods

		internal static IHeader Parse(qbmws.MimeParser reader)
		{
			string source = qbmws.Phrase.Parse(reader).ToString();
			// Exactly one dot is allowed; "1.0.1" splits into three parts and is rejected.
			string[] parts = source.Split('.');
			if (parts.Length != 2)
				throw MimeException.AtPosition(0, "Invalid MIME version header.");

			string major = parts[0].Trim();
			string minor = parts[1].Trim();
			// Major must be one character, but minor may be longer and only its first character is
			// used, so "1.05" parses as 1.0.
			if (major.Length != 1 || minor.Length < 1)
				throw MimeException.AtPosition(0, "Invalid MIME version header.");

			if ((major[0] < '1') || (major[0] > '9') || (minor[0] < '0') || (minor[0] > '9'))
				throw MimeException.AtPosition(0, "Invalid MIME version header.");

			// Subtracting '0' turns the checked digit character into its value; '1' - '0' gives 1.
			return new MimeVersion(major[0] - '0', minor[0] - '0');
		}
	}
}
