namespace qbmws
{
	internal interface IContextHolder
	{
		ivatb Context { get; }
	}
}
