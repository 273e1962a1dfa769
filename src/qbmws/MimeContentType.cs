/*
 * Parses a Content-Type style header into a case-sensitive dictionary. The part before the first
 * ';' is stored under "media-type", and each later "name=value" segment becomes an entry. For
 * example, "text/plain; charset=\"utf-8\"" gives media-type "text/plain" and charset "utf-8". A
 * null header leaves the dictionary null, so the indexer returns null for every name.
 */
using System;
using System.Collections.Generic;

namespace qbmws
{
    internal class MimeContentType
    {
        private Dictionary<String, String> parameters;
        private string text;
        /// <summary>
        /// This is a read cursor into text. ReadUntil moves it forward, and parsing stops once it
        /// reaches text.Length.
        /// </summary>
        private int position;

        public string this[string name]
        {
            get
            {
                if (parameters == null)
                    return null;

                if (parameters.TryGetValue(name, out text))
                    return text;
                else
                    return null;
            }
        }

        public MimeContentType(String value)
        {
            if (value == null)
                return;

            text = value.Trim();
            parameters = new Dictionary<string, string>();
            parameters.Add("media-type", ReadUntil(';'));

            while (position < text.Length)
            {
                string key = ReadUntil('=');
                // Dictionary.Add throws ArgumentException if the same parameter name appears
                // twice.
                parameters.Add(key, ReadUntil(';'));
            }
        }

        private string ReadUntil(char separator)
        {
            int nextIndex = text.IndexOf(separator, position);
            string retVal;
            // If no separator remains, the rest of the text is taken and position moves to the
            // end, which ends the constructor's loop.
            if (nextIndex < 0)
            {
                retVal = text.Substring(position);
                position = text.Length;
            }
            else
            {
                retVal = text.Substring(position, nextIndex - position);
                position = nextIndex + 1;
            }

            // Whitespace is trimmed, then quotes, then whitespace again, so a value such as " \"
            // utf-8 \" " comes out as "utf-8".
            return retVal.Trim().Trim('"', '\'').Trim();
        }
    }
}
