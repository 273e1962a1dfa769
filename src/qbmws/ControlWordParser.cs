using System;

namespace qbmws
{
    /// <summary>Reads the number that follows the name in a control word such as "sb240".</summary>
    internal static class ControlWordParser
    {
        /// <summary>Reads the number after <paramref name="name"/>: ("sb240", "sb") gives 240; ("sbauto", "sb") and ("sb", "sb") give <c>false</c>.</summary>
        internal static bool TryGetNumber(string controlWord, string name, out int value)
        {
            value = 0;
            return controlWord.Length > name.Length && controlWord.StartsWith(name, StringComparison.Ordinal)
                && Invariant.TryParseInt32(controlWord.Substring(name.Length), out value);
        }

        /// <summary>Splits a control word into its name and number: "fs24" gives "fs" and 24; returns <c>false</c> when there is no number.</summary>
        internal static bool Split(string controlWord, out string name, out int value)
        {
            int i = 0;
            while (i < controlWord.Length && char.IsLetter(controlWord[i]))
            {
                i++;
            }

            name = controlWord.Substring(0, i);
            return TryGetNumber(controlWord, name, out value);
        }
    }
}
