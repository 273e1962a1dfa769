using MailConverter;

namespace qbmws
{
	/// <summary>
	/// State of a deep comparison (DeepEqualsVisitor): the token the visited one is compared with, and the result.
	/// </summary>
	internal sealed class DeepEqualsContext
	{
		public DeepEqualsContext(JToken other)
		{
			Other = other;
		}

		/// <summary>
		/// The token compared with; of the same kind as the visited token.
		/// </summary>
		public JToken Other { get; private set; }

		/// <summary>
		/// True when the visited token equals Other.
		/// </summary>
		public bool AreEqual { get; set; }
	}
}
