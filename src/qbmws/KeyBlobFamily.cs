namespace qbmws
{
	/// <summary>
	/// The family of an algorithm's key blobs, which decides the magic number of an elliptic-curve
	/// blob: eovah and pyeom are key agreement and signature keys whose algorithm id fixes the
	/// curve (with size-specific magic numbers; DH shares eovah), njscu and gjxbn key agreement and
	/// signature keys on a curve chosen by name (with the generic magic numbers), aibys keys with
	/// no curve.
	/// </summary>
	internal enum KeyBlobFamily
	{
		aibys = 0,
		eovah = 1,
		njscu = 2,
		pyeom = 3,
		gjxbn = 4,
	}
}
