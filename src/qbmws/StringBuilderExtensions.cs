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
		public static void oopfl(this StringBuilder builder, string format, object arg0)
		{
			if (builder == null) throw new ArgumentNullException("builder");    // explicit ArgumentNullException is thrown as a workaround for SL3
			builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0);
		}

		/// <summary>
		/// Appends contents of formated string into a specified <see cref="StringBuilder"/> instance.
		/// </summary>
		public static void jkdej(this StringBuilder builder, string format, object arg0, object arg1)
		{
			if (builder == null) throw new ArgumentNullException("builder");    // explicit ArgumentNullException is thrown as a workaround for SL3
			builder.AppendFormat(CultureInfo.InvariantCulture, format, arg0, arg1);
		}

		/// <summary>
		/// Appends contents of formated string into a specified <see cref="StringBuilder"/> instance.
		/// </summary>
		public static void richc(this StringBuilder builder, string format, params object[] args)
		{
			if (builder == null) throw new ArgumentNullException("builder");    // explicit ArgumentNullException is thrown as a workaround for SL3
			builder.AppendFormat(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>
		/// Appends contents of formated string into a specified <see cref="StringBuilder"/> instance.
		/// </summary>
		public static void ggocl(this StringBuilder builder, object value)
		{
			// The value is routed through "{0}", so it gets invariant formatting. A null builder
			// still throws ArgumentNullException from oopfl.
			builder.oopfl("{0}", value);
		}
	}
}
