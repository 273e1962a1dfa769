using MailConverter;

namespace qbmws
{
	/// <summary>
	/// Compares the visited token with kbljy.Other, which is of the same kind, and stores the result
	/// in kbljy.kawtj. Objects are equal when they have the same property names with equal values,
	/// in any order; arrays when their items are equal in order.
	/// </summary>
	internal sealed class ovlgx : JTokenVisitor<kbljy>
	{
		public static readonly ovlgx jptmz = new ovlgx();

		public override void VisitObject(rvdqx value, kbljy context)
		{
			var other = (rvdqx)context.Other;
			var equal = value.qdemm == other.qdemm;
			foreach (ilpmn property in value)
			{
				if (!equal)
					break;
				var otherValue = other[property.hchpt];
				equal = otherValue != null && property.qeqqz.DeepEquals(otherValue);
			}
			context.kawtj = equal;
		}

		public override void VisitArray(chbfe value, kbljy context)
		{
			var other = (chbfe)context.Other;
			var equal = value.tyuux == other.tyuux;
			for (int i = 0; equal && i < value.tyuux; i++)
				equal = value[i].DeepEquals(other[i]);
			context.kawtj = equal;
		}

		public override void VisitProperty(ilpmn value, kbljy context)
		{
			var other = (ilpmn)context.Other;
			context.kawtj = value.hchpt == other.hchpt && value.qeqqz.DeepEquals(other.qeqqz);
		}

		public override void VisitValue(JValue value, kbljy context)
		{
			context.kawtj = value.Equals(context.Other);
		}
	}
}
