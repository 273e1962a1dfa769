namespace qbmws
{
	/// <summary>
	/// Marks a key that encrypts with its public part and decrypts with its private part (vdrek, lohcm).
	/// </summary>
	internal interface IEncryptingKey
	{
	}
}
