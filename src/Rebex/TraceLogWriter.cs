using System;
using System.Diagnostics;
namespace Rebex
{
	/// <summary>
	/// Logger that writes to Trace.
	/// </summary>
	internal class TraceLogWriter : LogWriterBase
	{
		private bool isClosed;
		protected override bool IsClosed
		{
			get
			{
				return this.isClosed;
			}
		}
		/// <summary>
		/// Initializes a new instance of the TraceLogWriter class with the default log level
		/// (<see cref="LogLevel.Info"/>)
		/// </summary>
		public TraceLogWriter() : this(LogLevel.Info)
		{
		}
		/// <summary>
		/// Initializes a new instance of the TraceLogWriter class with the specified log level.
		/// </summary>
		/// <param name="level">Log level.</param>
		public TraceLogWriter(LogLevel level)
		{
			this.Level = level;
		}
		/// <summary>
		/// Flushes Trace before the base cleanup. The flag is set afterwards, so a second Dispose
		/// does nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!this.IsClosed)
			{
				Trace.Flush();
				base.Dispose(disposing);
				this.isClosed = true;
			}
		}
		/// <summary>
		/// Writes without adding a newline; calls after Dispose throw.
		/// </summary>
		protected override void WriteMessage(string message)
		{
			if (this.IsClosed)
			{
				throw new ObjectDisposedException(base.GetType().Name);
			}
			Trace.Write(message);
		}
	}
}
