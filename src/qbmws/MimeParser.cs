using System;
using Rebex.Mime;

namespace qbmws
{
	/// <summary>
	/// All positions index the text with "\n" removed; "\r" and tabs remain, so a folded "a\r\n b"
	/// is read as "a\r b".
	/// </summary>
	internal class MimeParser
	{
		private readonly string sourceText;
		private readonly string unwrappedText;
		private int position;

		public override string ToString()
		{
			return unwrappedText;
		}

		/// <summary>
		/// Reads the next character from current position
		/// and returns it. Advances the position by one.
		/// </summary>
		public char ReadChar()
		{
			// ReadChar and CurrentChar throw at the end, so callers test IsEnd first.
			if (this.IsEnd)
				throw MimeException.AtPosition(position, "Header ends prematurely.");

			char c = this.CurrentChar;
			position++;

			return c;
		}

		/// <summary>
		/// End of input.
		/// </summary>
		public bool IsEnd
		{
			// The Position setter can move past the end; >= still reports the end then.
			get { return position >= unwrappedText.Length; }
		}

		/// <summary>
		/// Gets the index of the next character which will be evaluated.
		/// Value equal to the index of the last valid character means
		/// that the end of input has been hit.
		/// </summary>
		public int Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// Gets the character at the current position.
		/// </summary>
		public char CurrentChar
		{
			get
			{
				if (position < unwrappedText.Length)
				{
					return unwrappedText[position];
				}
				else
				{
					throw MimeException.AtPosition(position, "Header ends prematurely.");
				}
			}
		}

		/// <summary>
		/// Gets the previous character before current position.
		/// </summary>
		public char PreviousChar
		{
			get
			{
				if (position > 0)
				{
					return unwrappedText[position - 1];
				}
				else
				{
					return '\0';
				}
			}
		}

		/// <summary>
		/// Creates a parser for the specified string. Removes line feeds
		/// from the text.
		/// </summary>
		public MimeParser(string text)
		{
			sourceText = text;
			unwrappedText = text.Replace("\n", "");
		}

		/// <summary>
		/// Skips whitespaces starting at the current position.
		/// </summary>
		public void SkipWhitespaces()
		{
			while (!IsEnd)
			{
				if (MimeSyntax.IsWhiteSpace(this.CurrentChar))
				{
					// skips whitespaces
					this.ReadChar();
					continue;
				}
				break;
			}
		}

		public string ReadComment()
		{
			this.SkipWhitespaces();
			// CurrentChar throws if only whitespace remains. The result keeps its parentheses,
			// nesting is counted, and a backslash escapes the next char; e.g. "(a (b) c) x"
			// returns "(a (b) c)". An unclosed comment runs to the end of the text.
			if (this.CurrentChar != '(')
				return null;

			// fast forward comment search
			int end = position + 1;
			int depth = 1;
			bool escaped = false;
			while ((end < unwrappedText.Length) && (escaped || (depth > 0)))
			{
				if (escaped)
				{
					escaped = false;
				}
				else
				{
					switch (unwrappedText[end])
					{
						case '(':
							depth++;
							end++;
							continue;

						case ')':
							if (depth <= 0)
							{
								end++;
								continue;
							}
							depth--;
							end++;
							continue;

						case '\\':
							break;

						default:
							end++;
							continue;
					}
					escaped = true;
				}
				end++;
			}

			string comment = unwrappedText.Substring(position, (end - position));
			position = end;
			return comment;
		}

		/// <summary>
		/// Skips all whitespaces, comments and specified characters
		/// starting at the current position.
		/// </summary>
		public int SkipSymbols(params char[] specialSymbols)
		{
			// Only the listed symbols are counted, not whitespace or comments; e.g.
			// SkipSymbols(',') over " ,(x), y" returns 2 and stops at 'y'.
			int count = 0;
			while (!this.IsEnd)
			{
				char ch = this.CurrentChar;
				if (MimeSyntax.IsWhiteSpace(ch))
				{
					this.ReadChar();
					continue;
				}
				if (ch == '(')
				{
					this.ReadComment();
					continue;
				}
				bool matched = false;
				for (int i = 0; i < specialSymbols.Length; i++)
				{
					if (ch == specialSymbols[i])
					{
						count++;
						matched = true;
						break;
					}
				}
				if (!matched)
				{
					break;
				}
				this.ReadChar();
			}
			return count;
		}

		/// <summary>
		/// Skips all whitespaces, comments and the specified character starting
		/// at the current position.
		/// <exception cref="MimeException">If the end of input is hit or another character is found.</exception>
		/// </summary>
		public void Expect(char specialSymbol)
		{
			SkipSymbols();
			if (this.IsEnd)
			{
				throw MimeException.AtPosition(position, Invariant.Format("Header ends prematurely while character '{0}' was expected.", specialSymbol));
			}

			// On a mismatch the position stays on the offending character, after the skipped
			// whitespace and comments.
			if (this.CurrentChar != specialSymbol)
			{
				throw MimeException.AtPosition(position, Invariant.Format("Character '{0}' read instead of expected character '{1}'.", this.CurrentChar, specialSymbol));
			}
            this.ReadChar();
		}

		/// <summary>
		/// Reads the characters from the current position
		/// until it finds the specified character or the end of input, without
		/// hitting the end of input it skips all whitespaces and comments starting
		/// at the current position.
		/// </summary>
		public void SkipUntil(char endSymbol)
		{
			// The end symbol is left unread, and one inside a comment is never found because
			// comments are skipped whole.
			do
			{
				SkipSymbols();
				if (IsEnd)
					break;

				if (CurrentChar == endSymbol)
					break;

				ReadChar();
			} while (true);
		}

		#region Reading tokens

		/// <summary>
		/// Reads a quoted text with escaped chars after skipping all whitespaces
		/// and comments starting at the current position.
		/// </summary>
		/// <returns>Returns the quoted text.</returns>
		public AtomToken ReadQuotedString()
		{
			SkipSymbols();
			string quotedText;
			int endPosition = MimeSyntax.ReadQuotedString(unwrappedText, position, out quotedText);
			// On failure the position is left after the skipped whitespace and comments.
			if (endPosition < 0)
			{
				if (this.IsEnd)
				{
					throw MimeException.AtPosition(position, Invariant.Format("Header ends prematurely while character '{0}' was expected.", '"'));
				}

				throw MimeException.AtPosition(position, Invariant.Format("Character '{0}' read instead of expected character '{1}'.", this.CurrentChar, '"'));
			}

			this.position = endPosition;
			return new AtomToken(quotedText);
		}

		/// <summary>
		/// Reads a regular atom, after skipping all whitespaces and comments
		/// starting at the current position.
		/// </summary>
		/// <returns>Returns an unsanitized value.</returns>
		/// <exception cref="MimeException">The atom is invalid.</exception>
		public TextToken ReadAtom()
		{
			MimeException exception;
			var atom = TryReadAtom(out exception);
			if (exception != null)
				throw exception;

			return atom;
		}

		/// <summary>
		/// Reads a regular atom, after skipping all whitespaces and comments
		/// starting at the current position.
		/// </summary>
		/// <param name="exception"><c>exception</c> contains an error if an error occured; otherwise it is <b>null</b>.</param>
		public TextToken TryReadAtom(out MimeException exception)
		{
			SkipSymbols();
			// At the end CurrentChar throws instead of filling exception. A leading '.' is
			// reported, while dots inside the atom and chars of 128 and above are accepted; e.g.
			// "a.b c" reads "a.b".
			if (this.CurrentChar == '.')
			{
				exception = MimeException.AtPosition(position, "Header ends prematurely.");
				return null;
			}

			int end = position;
			while (end < unwrappedText.Length && (MimeSyntax.IsAtext(unwrappedText[end]) || unwrappedText[end] == '.' || unwrappedText[end] >= 128))
			{
				end++;
			}

			if (end == position)
			{
				exception = MimeException.AtPosition(position, "Invalid character.");
				return null;
			}

			string text = unwrappedText.Substring(position, end - position);
			position = end;

			exception = null;

			return new TextToken(text);
		}

		/// <summary>
		/// Reads one encoded word at the current position using following syntax:
		/// encoded-word = "=?" charset "?" encoding "?" encoded-text "?="
		/// </summary>
		public string ReadEncodedWord()
		{
			string text = unwrappedText;
			int qMarkFirst = text.IndexOf("=?", position);
			// The encoded word must start exactly at the cursor, not later in the text.
			if (qMarkFirst != position)
				return null;

			int qMarkSecond = text.IndexOf('?', qMarkFirst + 2);
			if (qMarkSecond < qMarkFirst + 3 || qMarkSecond == text.Length - 1)
				return null;

			// The search starts two past the second '?', so the encoding name is at least one
			// char.
			int qMarkThird = text.IndexOf('?', qMarkSecond + 2);
			if (qMarkThird < qMarkSecond + 2 || qMarkThird == text.Length - 1)
				return null;

			const string terminator = "?=";
			// '?' char is also terminator, but if there were not '=' there would not be more '?(=)'
			int finalIndex = text.IndexOf(terminator, qMarkThird + 1);
			// The encoded text must not be empty; "=?a?B?x?=" is the shortest form accepted. On
			// any null return the position is unchanged.
			if (finalIndex < qMarkThird + 2)
				return null;

			for (int i = qMarkThird + 1; i < finalIndex; i++)
			{
				char c = text[i];

				if (c != ' ' && c != '\t' && c != '"' && !MimeSyntax.IsAtext(c))
					return null;
			}

			finalIndex += 2;
			this.position = finalIndex;
			return text.Substring(qMarkFirst, finalIndex - qMarkFirst);
		}

		/// <summary>
		/// Reads an encoded word, a quoted string or an atom after skipping all whitespaces
		/// and comments starting at the current position.
		/// </summary>
		public PhraseToken ReadToken()
		{
			SkipSymbols();
			// A '=' that does not begin a valid encoded word falls through to ReadAtom.
			if (this.CurrentChar == '=')
			{
				string encoded = ReadEncodedWord();
				if (encoded != null)
				{
					return new TextToken(encoded);
				}
			}
			if (CurrentChar == '\"')
			{
				return ReadQuotedString();
			}
			return ReadAtom();
		}

		/// <summary>
		/// Gets the source text, defined in the parser's constructor.
		/// </summary>
		public string SourceText
		{
			get { return sourceText; }
		}

		/// <summary>
		/// Gets the source text with line wrappers removed.
		/// </summary>
		public string UnwrappedText
		{
			get { return unwrappedText; }
		}

		/// <summary>
		/// Skips whitespaces and comments and reads the value up to a whitespace,
		/// a control character or ';'.
		/// </summary>
		public string ReadValue()
		{
			SkipSymbols();
			int end = position;
			// This stops at a space, a control char, DEL or above, or ';', and returns "" rather
			// than throwing when nothing matches; e.g. "abc;d" gives "abc".
			while ((end < unwrappedText.Length) && ((unwrappedText[end] > ' ') && ((unwrappedText[end] < '\x007f') && (unwrappedText[end] != ';'))))
			{
				end++;
			}
			string value = unwrappedText.Substring(position, (end - position));
			position = end;
			return value;
		}

		/// <summary>
		/// Reads the characters above '~', the special characters and '@' starting at the current position.
		/// </summary>
		public string ReadSpecials()
		{
			int end = position;
			// Whitespace is not skipped first, and the method returns null rather than "" when
			// nothing matches.
			while (end < unwrappedText.Length && (unwrappedText[end] > 126 || MimeSyntax.IsSpecial(unwrappedText[end]) || unwrappedText[end] == 64)) // 126 = '~' 64 = '@'
			{
				end++;
			}
			if (end == position)
			{
				return null;
			}

			string atom = unwrappedText.Substring(position, end - position);
			position = end;
			return atom;
		}

		#endregion
	}
}
