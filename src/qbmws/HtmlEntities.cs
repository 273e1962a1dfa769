/*
 * Turns the name of an HTML character reference, the text between '&' and ';', into the text it
 * stands for. A static constructor fills one shared dictionary from names to strings once, before
 * the first call to Decode, and after that Decode only reads it. Names starting with '#' are tried
 * as numeric code points through Invariant.TryParseInt32 before the table is checked. A name that
 * matches neither is rebuilt as '&name;' so the caller can keep the original text.
 */
using System.Collections.Generic;
namespace qbmws {
	/// <summary>
	/// Holds no per-call state; every call to Decode shares the one table below.
	/// </summary>
	internal static class HtmlEntities {
		/// <summary>
		/// Name-to-text table, written only inside the static constructor and then only read, so
		/// concurrent Decode calls never overlap with a write.
		/// </summary>
		private static Dictionary<string, string> entities;
		/// <summary>
		/// Runs once, before the first use of the class. Dictionary.Add throws on a key that is
		/// already present, so adding a name twice would make the type initializer fail, and every
		/// later use of HtmlEntities would then throw TypeInitializationException.
		/// </summary>
		static HtmlEntities() {
			// The default comparer is ordinal and case-sensitive, so pairs such as "Eacute" and
			// "eacute", or "Yuml" and "yuml", are separate keys with different values.
			entities = new Dictionary<string, string>();
			entities.Add("quot", "\"");
			entities.Add("amp", "&");
			entities.Add("apos", "'");
			entities.Add("lt", "<");
			entities.Add("gt", ">");
			entities.Add("nbsp", " ");
			entities.Add("iexcl", "¡");
			entities.Add("cent", "¢");
			entities.Add("pound", "£");
			entities.Add("curren", "¤");
			entities.Add("yen", "¥");
			entities.Add("brvbar", "¦");
			entities.Add("sect", "§");
			entities.Add("uml", "¨");
			entities.Add("copy", "©");
			entities.Add("ordf", "ª");
			entities.Add("laquo", "«");
			entities.Add("not", "¬");
			entities.Add("shy", "\u00AD");
			entities.Add("reg", "®");
			entities.Add("macr", "¯");
			entities.Add("deg", "°");
			entities.Add("plusmn", "±");
			entities.Add("sup2", "²");
			entities.Add("sup3", "³");
			entities.Add("acute", "´");
			entities.Add("micro", "µ");
			entities.Add("para", "¶");
			entities.Add("middot", "·");
			entities.Add("cedil", "¸");
			entities.Add("sup1", "¹");
			entities.Add("ordm", "º");
			entities.Add("raquo", "»");
			entities.Add("frac14", "¼");
			entities.Add("frac12", "½");
			entities.Add("frac34", "¾");
			entities.Add("iquest", "¿");
			entities.Add("Agrave", "À");
			entities.Add("Aacute", "Á");
			entities.Add("Acirc", "Â");
			entities.Add("Atilde", "Ã");
			entities.Add("Auml", "Ä");
			entities.Add("Aring", "Å");
			entities.Add("AElig", "Æ");
			entities.Add("Ccedil", "Ç");
			entities.Add("Egrave", "È");
			entities.Add("Eacute", "É");
			entities.Add("Ecirc", "Ê");
			entities.Add("Euml", "Ë");
			entities.Add("Igrave", "Ì");
			entities.Add("Iacute", "Í");
			entities.Add("Icirc", "Î");
			entities.Add("Iuml", "Ï");
			entities.Add("ETH", "Ð");
			entities.Add("Ntilde", "Ñ");
			entities.Add("Ograve", "Ò");
			entities.Add("Oacute", "Ó");
			entities.Add("Ocirc", "Ô");
			entities.Add("Otilde", "Õ");
			entities.Add("Ouml", "Ö");
			entities.Add("times", "×");
			entities.Add("Oslash", "Ø");
			entities.Add("Ugrave", "Ù");
			entities.Add("Uacute", "Ú");
			entities.Add("Ucirc", "Û");
			entities.Add("Uuml", "Ü");
			entities.Add("Yacute", "Ý");
			entities.Add("THORN", "Þ");
			entities.Add("szlig", "ß");
			entities.Add("agrave", "à");
			entities.Add("aacute", "á");
			entities.Add("acirc", "â");
			entities.Add("atilde", "ã");
			entities.Add("auml", "ä");
			entities.Add("aring", "å");
			entities.Add("aelig", "æ");
			entities.Add("ccedil", "ç");
			entities.Add("egrave", "è");
			entities.Add("eacute", "é");
			entities.Add("ecirc", "ê");
			entities.Add("euml", "ë");
			entities.Add("igrave", "ì");
			entities.Add("iacute", "í");
			entities.Add("icirc", "î");
			entities.Add("iuml", "ï");
			entities.Add("eth", "ð");
			entities.Add("ntilde", "ñ");
			entities.Add("ograve", "ò");
			entities.Add("oacute", "ó");
			entities.Add("ocirc", "ô");
			entities.Add("otilde", "õ");
			entities.Add("ouml", "ö");
			entities.Add("divide", "÷");
			entities.Add("oslash", "ø");
			entities.Add("ugrave", "ù");
			entities.Add("uacute", "ú");
			entities.Add("ucirc", "û");
			entities.Add("uuml", "ü");
			entities.Add("yacute", "ý");
			entities.Add("thorn", "þ");
			entities.Add("yuml", "ÿ");
			// From here on the values lie above U+00FF but each still fits in one UTF-16 char, so
			// every value is a one-char string.
			entities.Add("OElig", "Œ");
			entities.Add("oelig", "œ");
			entities.Add("Scaron", "Š");
			entities.Add("scaron", "š");
			entities.Add("Yuml", "Ÿ");
			entities.Add("fnof", "ƒ");
			entities.Add("circ", "ˆ");
			entities.Add("tilde", "˜");
			entities.Add("Alpha", "Α");
			entities.Add("Beta", "Β");
			entities.Add("Gamma", "Γ");
			entities.Add("Delta", "Δ");
			entities.Add("Epsilon", "Ε");
			entities.Add("Zeta", "Ζ");
			entities.Add("Eta", "Η");
			entities.Add("Theta", "Θ");
			entities.Add("Iota", "Ι");
			entities.Add("Kappa", "Κ");
			entities.Add("Lambda", "Λ");
			entities.Add("Mu", "Μ");
			entities.Add("Nu", "Ν");
			entities.Add("Xi", "Ξ");
			entities.Add("Omicron", "Ο");
			entities.Add("Pi", "Π");
			entities.Add("Rho", "Ρ");
			entities.Add("Sigma", "Σ");
			entities.Add("Tau", "Τ");
			entities.Add("Upsilon", "Υ");
			entities.Add("Phi", "Φ");
			entities.Add("Chi", "Χ");
			entities.Add("Psi", "Ψ");
			entities.Add("Omega", "Ω");
			entities.Add("alpha", "α");
			entities.Add("beta", "β");
			entities.Add("gamma", "γ");
			entities.Add("delta", "δ");
			entities.Add("epsilon", "ε");
			entities.Add("zeta", "ζ");
			entities.Add("eta", "η");
			entities.Add("theta", "θ");
			entities.Add("iota", "ι");
			entities.Add("kappa", "κ");
			entities.Add("lambda", "λ");
			entities.Add("mu", "μ");
			entities.Add("nu", "ν");
			entities.Add("xi", "ξ");
			entities.Add("omicron", "ο");
			entities.Add("pi", "π");
			entities.Add("rho", "ρ");
			// Final-form sigma has its own key; lookups match whole names, so "sigmaf" and "sigma"
			// never match each other.
			entities.Add("sigmaf", "ς");
			entities.Add("sigma", "σ");
			entities.Add("tau", "τ");
			entities.Add("upsilon", "υ");
			entities.Add("phi", "φ");
			entities.Add("chi", "χ");
			entities.Add("psi", "ψ");
			entities.Add("omega", "ω");
			entities.Add("thetasym", "ϑ");
			entities.Add("upsih", "ϒ");
			entities.Add("piv", "ϖ");
			entities.Add("ensp", "\u2002");
			entities.Add("emsp", "\u2003");
			entities.Add("thinsp", "\u2009");
			entities.Add("zwnj", "\u200C");
			entities.Add("zwj", "\u200D");
			entities.Add("lrm", "\u200E");
			entities.Add("rlm", "\u200F");
			entities.Add("ndash", "–");
			entities.Add("mdash", "—");
			entities.Add("lsquo", "‘");
			entities.Add("rsquo", "’");
			entities.Add("sbquo", "‚");
			entities.Add("ldquo", "“");
			entities.Add("rdquo", "”");
			entities.Add("bdquo", "„");
			entities.Add("dagger", "†");
			entities.Add("Dagger", "‡");
			entities.Add("bull", "•");
			entities.Add("hellip", "…");
			entities.Add("permil", "‰");
			entities.Add("prime", "′");
			entities.Add("Prime", "″");
			entities.Add("lsaquo", "‹");
			entities.Add("rsaquo", "›");
			entities.Add("oline", "‾");
			entities.Add("frasl", "⁄");
			entities.Add("euro", "€");
			entities.Add("image", "ℑ");
			entities.Add("weierp", "℘");
			entities.Add("real", "ℜ");
			entities.Add("trade", "™");
			entities.Add("alefsym", "ℵ");
			entities.Add("larr", "←");
			entities.Add("uarr", "↑");
			entities.Add("rarr", "→");
			entities.Add("darr", "↓");
			entities.Add("harr", "↔");
			entities.Add("crarr", "↵");
			entities.Add("lArr", "⇐");
			entities.Add("uArr", "⇑");
			entities.Add("rArr", "⇒");
			entities.Add("dArr", "⇓");
			entities.Add("hArr", "⇔");
			entities.Add("forall", "∀");
			entities.Add("part", "∂");
			entities.Add("exist", "∃");
			entities.Add("empty", "∅");
			entities.Add("nabla", "∇");
			entities.Add("isin", "∈");
			entities.Add("notin", "∉");
			entities.Add("ni", "∋");
			entities.Add("prod", "∏");
			entities.Add("sum", "∑");
			entities.Add("minus", "−");
			entities.Add("lowast", "∗");
			entities.Add("radic", "√");
			entities.Add("prop", "∝");
			entities.Add("infin", "∞");
			entities.Add("ang", "∠");
			entities.Add("and", "∧");
			entities.Add("or", "∨");
			entities.Add("cap", "∩");
			entities.Add("cup", "∪");
			entities.Add("int", "∫");
			entities.Add("there4", "∴");
			entities.Add("sim", "∼");
			entities.Add("cong", "≅");
			entities.Add("asymp", "≈");
			entities.Add("ne", "≠");
			entities.Add("equiv", "≡");
			entities.Add("le", "≤");
			entities.Add("ge", "≥");
			entities.Add("sub", "⊂");
			entities.Add("sup", "⊃");
			entities.Add("nsub", "⊄");
			entities.Add("sube", "⊆");
			entities.Add("supe", "⊇");
			entities.Add("oplus", "⊕");
			entities.Add("otimes", "⊗");
			entities.Add("perp", "⊥");
			entities.Add("sdot", "⋅");
			entities.Add("vellip", "⋮");
			entities.Add("lceil", "⌈");
			entities.Add("rceil", "⌉");
			entities.Add("lfloor", "⌊");
			entities.Add("rfloor", "⌋");
			entities.Add("lang", "〈");
			entities.Add("rang", "〉");
			entities.Add("loz", "◊");
			entities.Add("spades", "♠");
			entities.Add("clubs", "♣");
			entities.Add("hearts", "♥");
			entities.Add("diams", "♦");
		}

		/// <summary>
		/// Expects the bare name with neither '&amp;' nor ';', for example "eacute" or "#233"; a
		/// null name throws on the Length read. Numeric names are handled first, then the table,
		/// then the fallback, and no path changes shared state.
		/// </summary>
		public static string Decode(string name) {
			// An empty name comes back empty instead of reaching the fallback, which would give
			// "&;".
			if (name.Length == 0) {
				return name;
			}
			// Read only when the parse succeeded.
			int code;
			// The length check keeps a bare "#" from being parsed as an empty number. A bare "#",
			// or a "#..." that fails to parse, falls through to the lookup. No key starts with
			// '#', so it misses and comes back unchanged. A code point above U+FFFF gives a
			// surrogate pair.
			if (name[0] == '#' && name.Length > 1 && Invariant.TryParseInt32(name.Remove(0, 1), out code)) {
				// Code points from 0x10000 to 0x10FFFF need two UTF-16 chars: 0x1F600 (128512)
				// passes this check, and ConvertFromUtf32 returns a string of length 2.
				if (code > 0xFFFF && code <= 0x10FFFF) {
					return char.ConvertFromUtf32(code);
				}
				// Every other parsed value is cast straight to one char; code 233 gives "é", the
				// same text that the "eacute" entry maps to.
				return ((char)code).ToString();
			}
			string value;
			// The lookup is case-sensitive, so "AMP" misses and comes back as "&AMP;".
			if (entities.TryGetValue(name, out value)) {
				// The stored value is returned as is and not decoded again, so "amp" yields "&"
				// and nothing more.
				return value;
			}
			// Rebuilds the reference as written, so "foo" gives "&foo;" and a bare "#" gives
			// "&#;", and the caller can put the result back in place of the original text.
			return "&" + name + ";";
		}
	}
}
