using System;
using System.Runtime.Serialization;

#pragma warning disable 1591

namespace Rebex.Mime
{
#if MINILIB

	/// <summary>
	/// High-level MIME exception.
	/// </summary>
	[Serializable]
	internal class MimeException : Exception
	{
		/// <summary>
		/// Gets status of the exception.
		/// </summary>
		public MimeExceptionStatus Status
		{
			get
			{
				if (Data["Status"] is MimeExceptionStatus)
					return (MimeExceptionStatus)Data["Status"];
				return MimeExceptionStatus.UnspecifiedError;
			}
		}


		#region constructors

		/// <summary>
		/// Initializes a new instance of the <b>MimeException</b> class.
		/// </summary>
		protected MimeException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>MimeException</b> class.
		/// </summary>
		public MimeException() : this("Unspecified MIME error.", null, MimeExceptionStatus.UnspecifiedError, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MimeException"/> class.
		/// </summary>
		/// <param name="message">Error message.</param>
		public MimeException(string message) : this(message, null, MimeExceptionStatus.UnspecifiedError, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>MimeException</b> class.
		/// </summary>
		public MimeException(string message, Exception inner) : this(message, null, MimeExceptionStatus.UnspecifiedError, inner)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>MimeException</b> class.
		/// </summary>
		internal MimeException(string message, MimeExceptionStatus status) : this(message, null, status, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <b>MimeException</b> class.
		/// </summary>
		internal MimeException(string message, MimeExceptionStatus status, Exception inner) : this(message, null, status, inner)
		{
		}
		
		private MimeException(string message, string param, MimeExceptionStatus status, Exception inner) : base(message, inner)
		{
			Data["Message"] = message;
			Data["Status"] = status;
		}

		#endregion

		private int Position
		{
			get
			{
				if (Data["Position"] is int)
					return (int)Data["Position"];
				return 0;
			}
		}

		public override string Message
		{
			get { return Data["Message"] as string; }
		}

		internal void SetMessage(string message)
		{
			Data["Message"] = Message.TrimEnd(new[] {'.'}) + message;
		}

		private static string MakeMessage(string message, int position)
		{
			if (position < 0)
				return message;
			message = message.TrimEnd(new[] {'.'});
			message = message + " at position " + position.ToString() + ".";
			return message;
		}

		#region specials

		internal static MimeException AtPosition(int position, string message)
		{
			return new MimeException(position, message, null);
		}

		internal static MimeException AtPosition(int position, string message, Exception inner)
		{
			return new MimeException(position, message, inner);
		}

		private MimeException(int position, string message, Exception inner) : base(MakeMessage(message, position), inner)
		{
			Data["Position"] = position;
			Data["Message"] = base.Message;
			Data["Status"] = MimeExceptionStatus.HeaderParserError;
		}

		#endregion
	}
#endif
}
