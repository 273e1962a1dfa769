using MailConverter;

namespace qbmws
{
	/// <summary>
	/// A property of a JSON object: its name (hchpt) and its value (qeqqz).
	/// </summary>
	internal class ilpmn : JToken
	{
		public ilpmn(string name, JToken value, long startPosition = UndefinedPosition, long endPosition = UndefinedPosition)
			: base(jlwcd.rjizw, startPosition, endPosition)
		{
			hchpt = name;
			qeqqz = value;
		}

		public string hchpt { get; private set; }

		public JToken qeqqz { get; private set; }
	}
}
