namespace Rebex.OutlookMessages
{
	/// <summary>
	/// The object a property collection belongs to: it decides whether new string properties are
	/// stored in Unicode or 8-bit form, and holds the named-property map their tags come from.
	/// </summary>
	internal interface IProvider
	{
		bool IsUnicode { get; }

		MsgCustomPropertyNames CustomPropertyNames { get; }
	}
}
