using System;
using System.Collections.Generic;
using MailConverter;

namespace qbmws
{
	/// <summary>
	/// A JSON object: its properties by name. It enumerates its properties in the order they were added.
	/// </summary>
	internal class JObject : JToken
	{
		private readonly IDictionary<string, JProperty> properties;

		public JObject(IDictionary<string, JProperty> properties, long startPosition = UndefinedPosition, long endPosition = UndefinedPosition)
			: base(JTokenType.Object, startPosition, endPosition)
		{
			if (properties == null)
				throw new ArgumentNullException("properties");

			this.properties = properties;
		}

		/// <summary>
		/// Number of properties.
		/// </summary>
		public int Count
		{
			get { return properties.Count; }
		}

		/// <summary>
		/// The value of the named property, or null when there is no such property.
		/// </summary>
		public override JToken this[string propertyName]
		{
			get
			{
				JProperty property;
				return properties.TryGetValue(propertyName, out property) ? property.Value : null;
			}
		}

		public override IEnumerator<JToken> GetEnumerator()
		{
			foreach (var property in properties.Values)
				yield return property;
		}
	}
}
