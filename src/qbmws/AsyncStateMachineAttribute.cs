/*
 * Marks a method with the state machine type that implements its async body, passing that type to
 * StateMachineAttribute.
 */
using System;

namespace qbmws
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	internal sealed class AsyncStateMachineAttribute : StateMachineAttribute
	{
		public AsyncStateMachineAttribute(Type stateMachineType)
			: base(stateMachineType)
		{
		}
	}
}
