using System;
using qbmws;

namespace Rebex.OutlookMessages
{
	/// <summary>
	/// Relates MAPI data types to the CLR types their values are kept in.
	/// </summary>
	internal static class CsType
	{
		/// <summary>
		/// The CLR name of T, such as "String", "Int32[]" or "Byte[][]".
		/// </summary>
		internal static string GetName<T>()
		{
			return typeof(T).Name;
		}

		/// <summary>
		/// Whether values of the data type are kept as T. A type with no CLR counterpart gives false,
		/// or throws when throwIfUnknown is set.
		/// </summary>
		internal static bool IsType<T>(MsgPropertyType dataType, bool throwIfUnknown)
		{
			Type type = GetClrType(dataType);
			if (type == null && throwIfUnknown)
				throw new ArgumentException("Unsupported MSG data type.");
			return type == typeof(T);
		}

		/// <summary>
		/// The CLR type values of the data type are kept as, or null when there is none.
		/// </summary>
		internal static Type GetClrType(MsgPropertyType dataType)
		{
			switch (dataType)
			{
				case MsgPropertyType.Integer16: return typeof(short);
				case MsgPropertyType.Integer32: return typeof(int);
				case MsgPropertyType.Floating32: return typeof(float);
				case MsgPropertyType.Floating64: return typeof(double);
				case MsgPropertyType.Currency: return typeof(decimal);
				case MsgPropertyType.FloatingTime: return typeof(DateTime);
				case MsgPropertyType.Boolean: return typeof(bool);
				case MsgPropertyType.Integer64: return typeof(long);
				case MsgPropertyType.String8: return typeof(string);
				case MsgPropertyType.String: return typeof(string);
				case MsgPropertyType.Time: return typeof(DateTime);
				case MsgPropertyType.Guid: return typeof(Guid);
				case MsgPropertyType.Binary: return typeof(byte[]);
				case MsgPropertyType.MultipleBinary: return typeof(byte[][]);
				default:
					if ((dataType & (MsgPropertyType)0x1000) == 0)
						return null;
					Type element = GetClrType(dataType & ~(MsgPropertyType)0x1000);
					return element == null ? null : element.MakeArrayType();
			}
		}
	}
}
