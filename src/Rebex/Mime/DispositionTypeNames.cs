namespace Rebex.Mime
{
	/// <summary>
	/// Disposition type names.
	/// </summary>
	internal sealed class DispositionTypeNames
	{
		/// <summary>
		/// Content intended to be displayed as a file attachment.
		/// </summary>
		public const string Attachment = "attachment";
		/// <summary>
		/// Content intended to be included in the displayed message.
		/// </summary>
		public const string Inline = "inline";

		/// <summary>
		/// The class only carries constants, so the private constructor keeps it from being
		/// instantiated.
		/// </summary>
		private DispositionTypeNames()
		{
		}
	}
}
