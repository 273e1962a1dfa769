using System;
using System.Collections.Generic;
using qbmws;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// MIME parameters, by name without regard to case, in the order they were added.
	/// </summary>
	[Serializable]
	internal class MimeParameterList : CaseInsensitiveDictionary
	{
		protected IEnumerator<KeyValuePair<string, string>> GetPairEnumerator()
		{
			return base.GetEnumerator();
		}
	}
}
