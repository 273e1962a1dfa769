namespace qbmws
{
	/// <summary>
	/// Marks a key that encrypts with its public part and decrypts with its private part (Encrypt, Decrypt).
	/// </summary>
	internal interface IEncryptingKey
	{
	}
}
