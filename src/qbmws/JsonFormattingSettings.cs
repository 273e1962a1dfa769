using System;

namespace qbmws
{
	/// <summary>
	/// How JSON text is laid out: line break, indent and spacing.
	/// </summary>
	internal sealed class JsonFormattingSettings
	{
		/// <summary>
		/// The default layout: each member on its own line, indented by two spaces per level,
		/// with a space after each ':'.
		/// </summary>
		public static readonly JsonFormattingSettings Default = new JsonFormattingSettings();

		/// <summary>
		/// Line break written after each member.
		/// </summary>
		public string NewLine { get; } = Environment.NewLine;

		/// <summary>
		/// Indent character.
		/// </summary>
		public char IndentChar { get; } = ' ';

		/// <summary>
		/// Number of indent characters per level.
		/// </summary>
		public int IndentSize { get; } = 2;

		/// <summary>
		/// Whether a space follows the ':' of a property.
		/// </summary>
		public bool SpaceAfterColon { get; } = true;
	}
}
