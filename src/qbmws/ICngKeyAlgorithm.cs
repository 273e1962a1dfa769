namespace qbmws
{
	/// <summary>
	/// Marks a public-key algorithm whose keys live in a CNG key handle.
	/// </summary>
	internal interface ICngKeyAlgorithm
	{
	}
}
