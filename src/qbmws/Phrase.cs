using System;
using System.Collections;
using System.IO;
using System.Text;

namespace qbmws
{
	[Serializable]
	internal class Phrase : Rebex.Mime.Headers.IHeader
	{
		readonly ArrayList list;


		public Phrase(string value)
		{
			list = new ArrayList();
			list.Add(new TextToken(value));
		}


		// used by Clone()
		private Phrase(ArrayList list)
		{
			// The list is copied but the tokens are shared; this holds because a PhraseToken's
			// string is readonly.
			this.list = (ArrayList)list.Clone();
		}


		/// <include file='termsof.xml' path='docs/doc[@for="ICloneable.Clone"]/*' />
		public Rebex.Mime.Headers.IHeader Clone()
		{
			return new Phrase(list);
		}


		/// <preliminary />
		public Phrase()
		{
			list = new ArrayList();
		}


		/// <preliminary />
		public void Append(PhraseToken to, bool scanWords)
		{
			if (to is TextToken)
			{
				to = NormalizedToken.Normalize(to);
			}

			// An unscanned append after existing tokens collapses the whole phrase into one
			// TextToken made from ToString plus the new text, so earlier spacing is kept as plain
			// text.
			if (scanWords || (list.Count == 0))
			{
				// add directly
				list.Add(to);
			}
			else
			{
				// to add an item without scanning words, just re-write all the collection
				string s = ToString() + to.ToString();
				list.Clear();
				list.Add(new TextToken(s));
			}
		}


		/// <preliminary />
		public int Length
		{
			get
			{
				if (list.Count == 0)
					return 0;

				int len = 0;
				bool lastWasWord = false;

				for (int i = 0; i < list.Count; i++)
				{
					PhraseToken it = (PhraseToken)list[i];
					bool nowIsWord = it is NormalizedToken;

					// Same spacing rule as ToString: one space between tokens unless both are
					// NormalizedToken. Both must change together so Length equals
					// ToString().Length; TextTokens "a" and "b" give "a b", length 3.
					if (i > 0)
						if (!nowIsWord || !lastWasWord)
							len++;

					len += it.Length;

					lastWasWord = nowIsWord;
				}

				return len;
			}
		}


		/// <include file='termsof.xml' path='docs/doc[@for="object.ToString"]/*' />
		public override string ToString()
		{
			StringBuilder result = new StringBuilder();

			bool lastWasWord = false;
			for (int i = 0; i < list.Count; i++)
			{
				PhraseToken it = (PhraseToken)list[i];
				bool nowIsWord = it is NormalizedToken;

				if (i > 0)
				{
					if (!nowIsWord || !lastWasWord)
					{
						result.Append(' ');
					}
				}

				result.Append(it.ToString());

				lastWasWord = nowIsWord;
			}

			return result.ToString();
		}


		/// <summary>
		/// Encodes this header to the MIME.
		/// </summary>
		/// <param name="writer">A TextWriter where value is written to.</param>
		/// <exception cref="ArgumentNullException">Parameter <b>writer</b> is <b>null</b>.</exception>
		public void Encode(TextWriter writer)
		{
			Encode(writer, false);
		}


		internal void Encode(TextWriter writer, bool streamline)
		{
			// An empty phrase writes nothing at all.
			if (list.Count == 0)
			{
				return;
			}

			qbmws.HeaderEncoder.WriteField(writer, ToString(), false, streamline, Rebex.Mime.JoinableStringWriter.MaxLineLength);
		}


		internal static Phrase Parse(qbmws.MimeParser reader)
		{
			Phrase words = new Phrase();

		    while (true)
			{
				// skip blanks
                reader.SkipSymbols();

                // quit at end.
                if (reader.IsEnd)
                    break;

				// optimization for '.'
				if (reader.CurrentChar == '.')
				{
					words.Append(new TextToken("."), true);
					reader.ReadChar();
					reader.SkipSymbols();
				}
				else if (MimeSyntax.IsWordStart(reader.CurrentChar))
				{
					PhraseToken filler = reader.ReadToken();
					words.Append(filler, true);
				}
				else
				{
					// the delimiter is left for the caller
                    break;
				}
			}

			return words;
		}
	}
}
