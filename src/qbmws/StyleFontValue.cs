/*
 * Describes a font by a generic CSS family, a specific family name with an alternate, and numeric
 * style, size, spacing and pitch, but writes only the family part as CSS. ToCss resolves the
 * specific name through GetFamilyName, which tries the primary name first and then the alternate,
 * and resolves the generic keyword through a static lookup table. It then combines whichever of
 * the two are present. The FontStyle, Size and Spacing setters replace out-of-range input with 0,
 * while Pitch is stored as given.
 */
using System;
using System.Collections.Generic;

namespace qbmws
{
    internal class StyleFontValue
    {
        internal enum GenericFontFamily
        {
            None,
            Serif,
            SansSerif,
            Monospace,
            Cursive,
            Fantasy,
            Math,
            Emoji
        }

        internal enum StretchKind
        {
            Required,     // Stretch is required within 18pt line height.
            Contained,    // Stretch is contained within 20pt line height.
            Normal,     // Stretch is normal height.
            Extended,  // Stretch extends beyond 20pt line height.
            Far     // Stretch extends far (possibly off page)
        }

        private GenericFontFamily genericFamily;
        private String familyName;
        private String alternateFamilyName;
        private int fontStyle;
        private int size;
        private int spacing;
        private int pitch;

        /// <summary>
        /// Only Serif, SansSerif, Monospace and Cursive map to a CSS keyword; None, Fantasy, Math
        /// and Emoji map to null, so ToCss treats those as if no generic family were set.
        /// </summary>
        private static readonly Dictionary<GenericFontFamily, string> genericFamilyNames = new Dictionary<GenericFontFamily, string>
        {
            {GenericFontFamily.None, null},
            {GenericFontFamily.Serif, "serif"},
            {GenericFontFamily.SansSerif, "sans-serif"},
            {GenericFontFamily.Monospace, "monospace"},
            {GenericFontFamily.Cursive, "cursive"},
            {GenericFontFamily.Fantasy, null},
            {GenericFontFamily.Math, null},
            {GenericFontFamily.Emoji, null}
        };

        public GenericFontFamily GenericFamily
        {
            get { return genericFamily; }
            set { genericFamily = value; }
        }

        public string FamilyName
        {
            get { return familyName; }
            set 
            {
                // Only the exact string "Tms Rmn" is replaced; any other value, including null, is
                // stored unchanged.
                if (value == "Tms Rmn") familyName = "Times New Roman";
                else familyName = value;
            }
        }

        public string AlternateFamilyName
        {
            get { return alternateFamilyName; }
            set { alternateFamilyName = value; }
        }

        /// <summary>
        /// Accepts 0, 1 or 2; anything else, such as 3 or -1, is stored as 0 without raising an
        /// error.
        /// </summary>
        public int FontStyle
        {
            get { return fontStyle; }
            set 
            {
                // Assert that the value is within range
                if (value >= 0 && value <= 2)
                {
                    fontStyle = value;
                }
                else fontStyle = 0;
            }
        }

        public int Size
        {
            get { return size; }
            set
            {
                // The upper bound holds for every int, so the test reduces to value >= 0 and a
                // negative size becomes 0.
                if (value >= 0 && value <= Int32.MaxValue)
                {
                    size = value;
                }
                else size = 0;
            }
        }

        public int Spacing
        {
            get { return spacing; }
            set
            {
                // As with Size, only a negative spacing is replaced, with 0.
                if (value >= 0 && value <= Int32.MaxValue)
                {
                    spacing = value;
                }
                else spacing = 0;
            }
        }

        public int Pitch
        {
            get { return pitch; }
            set { pitch = value; }
        }

        public String GetGenericFamilyName()
        {
            string name;
            // If the key is absent, TryGetValue leaves name null, so the result then matches that
            // for None.
            genericFamilyNames.TryGetValue(GenericFamily, out name);
            return name;
        }

        private String GetFamilyName()
        {
            // An empty primary name falls through to the alternate; if both are null or empty the
            // result is String.Empty, never null, which lets ToCss read Length safely.
            if (!String.IsNullOrEmpty(FamilyName)) return FamilyName;
            if (!String.IsNullOrEmpty(AlternateFamilyName)) return AlternateFamilyName;
            else return String.Empty;
        }

        internal string ToCss()
        {
            string genericName = GetGenericFamilyName();
            string family = GetFamilyName();

            // The resolved family counts, so an alternate name on its own is written and an
            // empty name is not.
            if (genericName == null && family.Length == 0) return "";
            // The specific family comes first with the generic keyword as fallback: FamilyName
            // "Tms Rmn" with Serif gives "font-family:Times New Roman,serif;".
            if (family.Length > 0 && genericName != null) return Invariant.Format("font-family:{0},{1};", family, genericName);
            if (family.Length > 0) return Invariant.Format("font-family:{0};", family);
            // Reached only when the family is empty and the generic name is set, e.g. SansSerif
            // alone gives "font-family:sans-serif;".
            return Invariant.Format("font-family:{0};", genericName);
        }
    }
}
