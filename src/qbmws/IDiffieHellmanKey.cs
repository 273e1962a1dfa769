namespace qbmws
{
	/// <summary>
	/// Marks a Diffie-Hellman key whose group parameters can be set and read (tukuj, csruf, qehoa).
	/// </summary>
	internal interface IDiffieHellmanKey
	{
	}
}
