using System;

namespace qbmws
{
	/// <summary>
	/// Marks a field that is set once and only read afterwards; it carries no behaviour.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = false)]
	internal sealed class WriteOnceAttribute : Attribute
	{
	}
}
