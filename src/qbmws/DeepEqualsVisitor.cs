using MailConverter;

namespace qbmws
{
	/// <summary>
	/// Compares the visited token with DeepEqualsContext.Other, which is of the same kind, and stores the result
	/// in DeepEqualsContext.kawtj. Objects are equal when they have the same property names with equal values,
	/// in any order; arrays when their items are equal in order.
	/// </summary>
	internal sealed class DeepEqualsVisitor : JTokenVisitor<DeepEqualsContext>
	{
		public static readonly DeepEqualsVisitor jptmz = new DeepEqualsVisitor();

		public override void VisitObject(JObject value, DeepEqualsContext context)
		{
			var other = (JObject)context.Other;
			var equal = value.qdemm == other.qdemm;
			foreach (JProperty property in value)
			{
				if (!equal)
					break;
				var otherValue = other[property.hchpt];
				equal = otherValue != null && property.qeqqz.DeepEquals(otherValue);
			}
			context.kawtj = equal;
		}

		public override void VisitArray(JArray value, DeepEqualsContext context)
		{
			var other = (JArray)context.Other;
			var equal = value.tyuux == other.tyuux;
			for (int i = 0; equal && i < value.tyuux; i++)
				equal = value[i].DeepEquals(other[i]);
			context.kawtj = equal;
		}

		public override void VisitProperty(JProperty value, DeepEqualsContext context)
		{
			var other = (JProperty)context.Other;
			context.kawtj = value.hchpt == other.hchpt && value.qeqqz.DeepEquals(other.qeqqz);
		}

		public override void VisitValue(JValue value, DeepEqualsContext context)
		{
			context.kawtj = value.Equals(context.Other);
		}
	}
}
