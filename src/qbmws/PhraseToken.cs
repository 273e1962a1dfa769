using System;

namespace qbmws
{
	[Serializable]
	internal abstract class PhraseToken
	{
		// ---------
		// variables
		// ---------

		private readonly string stringValue;


		// ------------
		// constructors
		// ------------

		protected PhraseToken(string stringValue)
		{
			// Set once and readonly, so ToString and Length never change after construction.
			this.stringValue = stringValue;
		}


		// -------
		// methods
		// -------

		/// <include file='termsof.xml' path='docs/doc[@for="object.ToString"]/*' />
		public override string ToString()
		{
			return stringValue;
		}


		// ----------
		// properties
		// ----------

		/// <summary>
		/// Gets a length of the string representation.
		/// </summary>
		/// <value>The length of the string representation.</value>
		public virtual int Length
		{
			get
			{
				return stringValue.Length;
			}
		}
	}
}
