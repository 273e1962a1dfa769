using System;
namespace qbmws
{
	[Flags]
	internal enum QualityOfProtection
	{
		Integrity = 1,
		Confidentiality = 2,
		/// <summary>
		/// This value is the two flags combined, which equals 3.
		/// </summary>
		IntegrityAndConfidentiality = Integrity | Confidentiality,
	}
}
