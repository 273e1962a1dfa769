namespace Rebex.OutlookMessages
{
	/// <summary>
	/// How a property is identified: by a plain tag below 0x8000, or by a named-property entry
	/// that gives a LID or a string name within a property set.
	/// </summary>
	internal enum MsgPropertyKind
	{
		Property,
		PropertyCustomLid,
		PropertyName8ID,
	}
}
