namespace Rebex.Mime
{
	/// <summary>
	/// Well-known MIME type names.
	/// </summary>
	internal sealed class KnownMediaTypes
	{
		/// <summary>
		/// MIME type "application".
		/// </summary>
		public const string Application = "application";
		/// <summary>
		/// MIME type "image".
		/// </summary>
		public const string Image = "image";
		/// <summary>
		/// MIME type "text".
		/// </summary>
		public const string Text = "text";
		/// <summary>
		/// MIME type "multipart".
		/// </summary>
		public const string Multipart = "multipart";
		/// <summary>
		/// MIME type "message".
		/// </summary>
		public const string Message = "message";

		/// <summary>
		/// The private constructor stops instances being created; the class only carries the media
		/// type name constants.
		/// </summary>
		private KnownMediaTypes()
		{
		}
	}
}
