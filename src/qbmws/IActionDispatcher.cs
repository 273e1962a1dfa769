/*
 * Takes an Action for the implementation to run; the interface fixes no thread or timing.
 */
using System;
namespace qbmws
{
	internal interface IActionDispatcher
	{
		void Dispatch(Action action);
	}
}
