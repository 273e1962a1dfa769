/*
 * Attribute that accepts a note string and keeps nothing from it.
 */
using System;

namespace qbmws
{
	internal class NoteAttribute : Attribute
	{
		public NoteAttribute(string note)
		{
		}
	}
}
