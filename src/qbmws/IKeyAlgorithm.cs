namespace qbmws
{
	/// <summary>
	/// A key algorithm made by IKeyAlgorithmFactory. Nothing calls a member of it.
	/// </summary>
	internal interface IKeyAlgorithm
	{
	}
}
