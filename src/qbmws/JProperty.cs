using MailConverter;

namespace qbmws
{
	/// <summary>
	/// A property of a JSON object: its name (hchpt) and its value (qeqqz).
	/// </summary>
	internal class JProperty : JToken
	{
		public JProperty(string name, JToken value, long startPosition = UndefinedPosition, long endPosition = UndefinedPosition)
			: base(JTokenType.rjizw, startPosition, endPosition)
		{
			hchpt = name;
			qeqqz = value;
		}

		public string hchpt { get; private set; }

		public JToken qeqqz { get; private set; }
	}
}
