namespace qbmws
{
	/// <summary>
	/// The traits of a wanted public-key algorithm, which reduce to the name the algorithm is
	/// looked up by.
	/// </summary>
	internal interface IBCryptAlgorithmTraits
	{
		/// <summary>
		/// True when the traits name no algorithm.
		/// </summary>
		bool IsEmpty();

		/// <summary>
		/// The name of the algorithm with these traits.
		/// </summary>
		string GetAlgorithmName();
	}
}
