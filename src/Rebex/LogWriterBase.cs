using System;
using System.Globalization;
using System.Text;
namespace Rebex
{
	/// <summary>
	/// Base of log writers: entries below Level are dropped, the rest are formatted as lines and
	/// handed to WriteMessage.
	/// </summary>
	internal abstract class LogWriterBase : ILogWriter, IDisposable
	{
		public LogLevel Level { get; set; }
		protected abstract bool IsClosed { get; }
		/// <summary>
		/// Writes formatted text; it already ends with a newline.
		/// </summary>
		protected abstract void WriteMessage(string message);
		public void Write(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			if (level < this.Level)
			{
				return;
			}
			this.WriteMessage(Format(level, objectType, objectId, area, message));
		}
		/// <summary>
		/// The entry is followed by the bytes as hex, 16 to a line.
		/// </summary>
		public void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
		{
			if (level < this.Level)
			{
				return;
			}
			StringBuilder text = new StringBuilder(Format(level, objectType, objectId, area, message));
			for (int i = 0; i < length; i += 16)
			{
				text.AppendFormat(CultureInfo.InvariantCulture, " {0:X4} |", i);
				for (int j = i; j < i + 16 && j < length; j++)
				{
					text.AppendFormat(CultureInfo.InvariantCulture, " {0:X2}", buffer[offset + j]);
				}
				text.Append(Environment.NewLine);
			}
			this.WriteMessage(text.ToString());
		}
		private static string Format(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}({3}) {4}: {5}{6}",
				DateTime.Now, level, objectType == null ? "" : objectType.Name, objectId, area, message, Environment.NewLine);
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
