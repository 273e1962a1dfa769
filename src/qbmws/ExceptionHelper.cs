using System;
using System.Runtime.ExceptionServices;

namespace qbmws
{
	/// <summary>
	/// Exception helpers.
	/// </summary>
	internal static class ExceptionHelper
	{
		/// <summary>
		/// Throws the exception again, keeping the stack trace it was first thrown with.
		/// </summary>
		public static void Rethrow(Exception exception)
		{
			ExceptionDispatchInfo.Capture(exception).Throw();
		}

		/// <summary>
		/// The HRESULT the exception carries.
		/// </summary>
		public static int GetHResult(Exception exception)
		{
			return exception.HResult;
		}
	}
}
