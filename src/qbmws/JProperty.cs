using MailConverter;

namespace qbmws
{
	/// <summary>
	/// A property of a JSON object: its name (Name) and its value (Value).
	/// </summary>
	internal class JProperty : JToken
	{
		public JProperty(string name, JToken value, long startPosition = UndefinedPosition, long endPosition = UndefinedPosition)
			: base(JTokenType.Property, startPosition, endPosition)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public JToken Value { get; private set; }
	}
}
