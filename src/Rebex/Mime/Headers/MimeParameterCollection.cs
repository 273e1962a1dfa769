using System;
using System.Collections;
using System.Collections.Generic;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// Represents MIME parameters collection, implemented as Strongly typed collection of <see cref="MimeParameter"/> key-value pairs.
	/// </summary>
	/// <see cref="MimeParameter"/>
	[Serializable]
	internal class MimeParameterCollection : MimeParameterList, IEnumerable<KeyValuePair<string, string>>
	{
		/// <summary>
		/// Internal, so instances are created only inside this assembly.
		/// </summary>
		internal MimeParameterCollection()
			: base()
		{
		}


		/// <summary>
		/// Returns parameter collection enumerator.
		/// </summary>
		/// <returns>Parameter collection enumerator.</returns>
		public new IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return GetPairEnumerator();
		}


		/// <summary>
		/// The typed and the untyped enumerator both come from GetPairEnumerator, so either path yields the
		/// same pairs.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetPairEnumerator();
		}
	}
}
