/*
 * Base attribute that records a method's state machine type. The setter is private, so the type is
 * fixed once by the constructor.
 */
using System;

namespace qbmws
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	internal class StateMachineAttribute : Attribute
	{
		private Type stateMachineType;

		public Type StateMachineType
		{
			get
			{
				return stateMachineType;
			}
			private set
			{
				stateMachineType = value;
			}
		}

		public StateMachineAttribute(Type stateMachineType)
		{
			StateMachineType = stateMachineType;
		}
	}
}
