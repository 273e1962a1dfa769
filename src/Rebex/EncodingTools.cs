using System.Text;

namespace Rebex
{
	/// <summary>
	/// Encodings shared by the library. Default maps each char 0-255 to the byte of the same value
	/// and back, so raw MIME data passes through strings unchanged.
	/// </summary>
	internal static class EncodingTools
	{
		public static readonly Encoding Default = Encoding.Latin1;

		public static readonly Encoding UTF8 = new UTF8Encoding(false);
	}
}
