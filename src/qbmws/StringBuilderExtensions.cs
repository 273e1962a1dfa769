using System;
using System.Text;
using System.Globalization;
using System.Net.Mail;
using System.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// All appends use the invariant culture, so numbers and dates format the same on every
	/// machine.
	/// </summary>
	internal static class StringBuilderExtensions
	{
		/// <summary>
		/// Appends contents of formated string into a specified <see cref="StringBuilder"/> instance.
		/// </summary>
		public static void AppendFormatInvariant(this StringBuilder builder, string format, object arg0)
		{
			if (builder == null) throw new ArgumentNullException("builder");    // explicit ArgumentNullException is thrown as a workaround for SL3
			builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0);
		}

		/// <summary>
		/// Appends contents of formated string into a specified <see cref="StringBuilder"/> instance.
		/// </summary>
		public static void AppendFormatInvariant(this StringBuilder builder, string format, object arg0, object arg1)
		{
			if (builder == null) throw new ArgumentNullException("builder");    // explicit ArgumentNullException is thrown as a workaround for SL3
			builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
		}

		/// <summary>
		/// Appends contents of formated string into a specified <see cref="StringBuilder"/> instance.
		/// </summary>
		public static void AppendFormatInvariant(this StringBuilder builder, string format, params object[] args)
		{
			if (builder == null) throw new ArgumentNullException("builder");    // explicit ArgumentNullException is thrown as a workaround for SL3
			builder.AppendFormat(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>
		/// Appends contents of formated string into a specified <see cref="StringBuilder"/> instance.
		/// </summary>
		public static void AppendInvariant(this StringBuilder builder, object value)
		{
			// The value is routed through "{0}", so it gets invariant formatting. A null builder
			// still throws ArgumentNullException from AppendFormatInvariant.
			builder.AppendFormatInvariant("{0}", value);
		}
	}
}
