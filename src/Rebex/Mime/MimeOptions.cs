using System;

namespace Rebex.Mime
{
	/// <summary>
	/// Options for parsing and writing MIME entities. Bits without a name here are given names in
	/// qbmws.MimeOptionValues.
	/// </summary>
	[Flags]
	internal enum MimeOptions : long
	{
		None = 0,
		/// <summary>Lines up to 16 MB are accepted instead of 64 KB.</summary>
		AllowOversizedLines = 0x1,
		/// <summary>A message whose headers end without a body is accepted.</summary>
		OnlyParseHeaders = 0x2,
		/// <summary>Headers are decoded with the entity's DefaultCharset.</summary>
		UseDefaultCharsetForHeaders = 0x4,
	}
}
