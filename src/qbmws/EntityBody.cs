using System.Text;

#nullable disable

namespace qbmws
{
	/// <summary>
	/// Encapsulates string or binary data (entity body).
	/// </summary>
	/// <remarks>
	/// Use this structure to be able to work with absent data (value <c>null</c>) in a way which differs
	/// from a case of empty data (value <c>string.Empty</c> or empty byte array).
	/// </remarks>
	internal struct EntityBody
	{
		/// <summary>
		/// Textual data.
		/// </summary>
		private readonly string text;

		/// <summary>
		/// Binary data.
		/// </summary>
		private readonly byte[] data;

		/// <summary>
		/// Indicates whether data is absent.
		/// </summary>
		public bool IsAbsent
        {
			// Absent means both fields are null. An empty string or empty array counts as present.
			get { return text == null && data == null; }
		}

		/// <summary>
		/// Indicates whether data is present but the value is empty.
		/// </summary>
		public bool IsEmpty
        {
			get
			{
				// Text is checked first. A struct built from a string never holds bytes, and one
				// built from bytes never holds text.
				if (text != null)
				{
					return text.Length == 0;
				}

				// Absent data also reports empty here, so IsAbsent must be checked first to tell the
				// two cases apart.
				return data == null || data.Length == 0;
			}
		}

		/// <summary>
		/// Returns textual data or <c>null</c>.
		/// </summary>
		public string Text
        {
			get { return text; }
		}

		/// <summary>
		/// Returns binary data or <c>null</c>.
		/// </summary>
		public byte[] Data
        {
			get { return data; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EntityBody"/> <see langword="struct"/>.
		/// </summary>
		/// <param name="value">The textual data.</param>
		public EntityBody(string value)
		{
			text = value;
			data = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EntityBody"/> <see langword="struct"/>.
		/// </summary>
		/// <param name="value">The binary data.</param>
		public EntityBody(byte[] value)
		{
			text = null;
			data = value;
		}

		/// <summary>
		/// Returns data in bytes.
		/// </summary>
		internal byte[] GetBytes(Encoding encoding)
		{
			if (data != null)
			{
				return data;
			}

			if (text == null)
			{
				// Absent data becomes an empty array rather than null. The text conversion below
				// does the same with an empty string.
				return new byte[0];
			}

			// A null encoding falls back to UTF-8, and the same fallback is used for decoding
			// below.
			return (encoding ?? Rebex.EncodingTools.UTF8).GetBytes(text);
		}

		/// <summary>
		/// Returns data in string.
		/// </summary>
		internal string GetString(Encoding encoding)
		{
			if (text != null)
			{
				return text;
			}

			if (data == null)
			{
				return string.Empty;
			}

			return (encoding ?? Rebex.EncodingTools.UTF8).GetString(data);
		}

		/// <summary>
		/// Gets the string representation of the current <see cref="EntityBody"/> <see langword="struct"/>.
		/// </summary>
		public override string ToString()
		{
			return GetString(null);
		}
	}
}
