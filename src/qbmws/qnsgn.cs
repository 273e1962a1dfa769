namespace qbmws
{
	/// <summary>
	/// A value that carries nothing, for results that have none.
	/// </summary>
	internal struct qnsgn
	{
		public static readonly qnsgn zgtdv = default(qnsgn);
	}
}
