/*
 * Passes CultureInfo.InvariantCulture to string.Format and int.TryParse for every caller. The
 * overloads with one to three arguments match those of string.Format. TryParseInt32 uses
 * NumberStyles.Integer, which allows surrounding white space and a leading sign but no thousands
 * separators. Text that is out of range gives false.
 */
using System;
using System.Globalization;

namespace qbmws
{
	/// <summary>
	/// Culture-independent formatting and parsing, so texts and numbers look the same on every machine.
	/// </summary>
	internal static class Invariant
	{
		public static string Format(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static string Format(string format, object arg0)
		{
			return string.Format(CultureInfo.InvariantCulture, format, arg0);
		}

		public static string Format(string format, object arg0, object arg1)
		{
			return string.Format(CultureInfo.InvariantCulture, format, arg0, arg1);
		}

		public static string Format(string format, object arg0, object arg1, object arg2)
		{
			return string.Format(CultureInfo.InvariantCulture, format, arg0, arg1, arg2);
		}

		public static bool TryParseInt32(string s, out int value)
		{
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}
	}
}
