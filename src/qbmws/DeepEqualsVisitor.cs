using MailConverter;

namespace qbmws
{
	/// <summary>
	/// Compares the visited token with DeepEqualsContext.Other, which is of the same kind, and stores the result
	/// in DeepEqualsContext.AreEqual. Objects are equal when they have the same property names with equal values,
	/// in any order; arrays when their items are equal in order.
	/// </summary>
	internal sealed class DeepEqualsVisitor : JTokenVisitor<DeepEqualsContext>
	{
		public static readonly DeepEqualsVisitor Instance = new DeepEqualsVisitor();

		public override void VisitObject(JObject value, DeepEqualsContext context)
		{
			var other = (JObject)context.Other;
			var equal = value.Count == other.Count;
			foreach (JProperty property in value)
			{
				if (!equal)
					break;
				var otherValue = other[property.Name];
				equal = otherValue != null && property.Value.DeepEquals(otherValue);
			}
			context.AreEqual = equal;
		}

		public override void VisitArray(JArray value, DeepEqualsContext context)
		{
			var other = (JArray)context.Other;
			var equal = value.Count == other.Count;
			for (int i = 0; equal && i < value.Count; i++)
				equal = value[i].DeepEquals(other[i]);
			context.AreEqual = equal;
		}

		public override void VisitProperty(JProperty value, DeepEqualsContext context)
		{
			var other = (JProperty)context.Other;
			context.AreEqual = value.Name == other.Name && value.Value.DeepEquals(other.Value);
		}

		public override void VisitValue(JValue value, DeepEqualsContext context)
		{
			context.AreEqual = value.Equals(context.Other);
		}
	}
}
