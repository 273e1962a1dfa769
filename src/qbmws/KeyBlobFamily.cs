namespace qbmws
{
	/// <summary>
	/// The family of an algorithm's key blobs, which decides the magic number of an elliptic-curve
	/// blob: KeyAgreement and Signature are key agreement and signature keys whose algorithm id
	/// fixes the curve (with size-specific magic numbers; DH shares KeyAgreement),
	/// NamedCurveKeyAgreement and NamedCurveSignature key agreement and signature keys on a curve
	/// chosen by name (with the generic magic numbers), None keys with no curve.
	/// </summary>
	internal enum KeyBlobFamily
	{
		None = 0,
		KeyAgreement = 1,
		NamedCurveKeyAgreement = 2,
		Signature = 3,
		NamedCurveSignature = 4,
	}
}
