using System;
using System.Text.RegularExpressions;

namespace MailConverter
{
    internal static class JsonEscaper
    {
        private static readonly MatchEvaluator Escaper = EscapeMatch;
        /// <summary>
        /// The + makes a run, such as two quotes in a row, a single match, and 0x7F is included
        /// along with 0x00 to 0x1F.
        /// </summary>
        private static readonly Regex SpecialCharacters = new Regex("(\"|\\\\|[\\u0000-\\u001f]|\\u007f)+", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        public static string EscapeJson(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            return GetRegex().Replace(value, Escaper);
        }

        private static string EscapeMatch(Match match)
        {
            string escaped = string.Empty;
            string m = match.Value;

            for (int i = 0; i < m.Length; i++)
            {
                char c = m[i];
                escaped += EscapeCharacter(c);
            }
            return escaped;
        }
        
        private static string EscapeCharacter(char character)
        {
            switch (character)
            {
                case '\t': 
                    return @"\t";
                case '\r':
                    return @"\r";
                case '\n':
                    return @"\n";
                case '\f':
                    return @"\f";
                case '\b':
                    return @"\b";
                default:
                    var code = (int)character;
                    if (code >= 0x00 && code <= 0x1F || code == 0x7F)
                         return "\\u" + code.ToString("X4");
                    return @"\" + character;                        
            }
        }

        private static Regex GetRegex()
        {
            return SpecialCharacters;
        }
    }
}
