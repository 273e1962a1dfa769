/*
 * Key-usage bits that combine: eight in the low byte, from 1 to 128, plus DecipherOnly at 32768.
 */
using System;
namespace qbmws
{
	[Flags]
	internal enum KeyUsages
	{
		DigitalSignature = 128,
		NonRepudiation = 64,
		KeyEncipherment = 32,
		DataEncipherment = 16,
		KeyAgreement = 8,
		KeyCertSign = 4,
		CrlSign = 2,
		EncipherOnly = 1,
		DecipherOnly = 32768,
	}
}
