/*
 * Adds DispatchCritical, marked SecurityCritical, next to the plain Dispatch of IActionDispatcher.
 */
using System;
using System.Security;
namespace qbmws
{
	internal interface ICriticalActionDispatcher : IActionDispatcher
	{
		[SecurityCritical]
		void DispatchCritical(Action action);
	}
}
