/*
 * String and character helpers: null-checked wrappers over framework string methods,
 * invariant-culture formatting, hex and base32 conversion, ASCII character tests and
 * control-character replacement. ToBase32 reads five-byte blocks and turns each into eight
 * characters through EncodeBase32Block, or through EncodeBase32FinalBlock for a short last block,
 * which pads with PaddingChar. FromBase32 cuts the text into eight-character blocks that
 * DecodeBase32Block turns back into bytes collected in a pooled list. The encoders and the decoder
 * both depend on Base32Alphabet and PaddingChar, so output stays decodable only while these agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Linq;
namespace qbmws
{
	internal static class StringHelper
	{
		/// <summary>
		/// AllowNull lets ToBase32 encode null as "0" and FromBase32 turn "0" back into null.
		/// </summary>
		[Flags]
		public enum Base32Options
		{
			None = 0,
			AllowNull = 1
		}
		/// <summary>
		/// Reverses char by char, so "abc" becomes "cba"; an empty string gives an empty string.
		/// </summary>
		public static string ReverseText(this string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			char[] array = new char[value.Length];
			int last = value.Length - 1;
			for (int i = 0; i <= last; i++)
			{
				array[last - i] = value[i];
			}
			return new string(array);
		}
		public static int LastIndexOf(string str, char value)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}
			return str.LastIndexOf(value);
		}
		public static int LastIndexOfAny(string str, params char[] anyOf)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}
			return str.LastIndexOfAny(anyOf);
		}
		public static int IndexOfAny(string str, params char[] anyOf)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}
			return str.IndexOfAny(anyOf);
		}
		public static bool Contains(this string str, string value)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}
			return str.Contains(value);
		}
		public static bool Contains(this string str, string value, StringComparison comparison)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}
			return str.IndexOf(value, comparison) >= 0;
		}
		public static bool IsNullOrWhiteSpace(string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}
		/// <summary>
		/// With no arguments the format is returned as is and its braces are never parsed: "{x}"
		/// comes back unchanged, while string.Format would throw FormatException on it.
		/// </summary>
		public static string FormatOptional(string format, params object[] args)
		{
			if (args == null || args.Length == 0)
			{
				return format;
			}
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
		public static string Join(string separator, IEnumerable<string> values)
		{
			return string.Join(separator, values);
		}
		public static string Join<T>(string separator, IEnumerable<T> values)
		{
			return string.Join<T>(separator, values);
		}
		public static string Concat(params string[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			return string.Concat(values);
		}
		/// <summary>
		/// Null elements add nothing, and every other value is formatted with the invariant
		/// culture, so 1.5 gives "1.5" under any current culture.
		/// </summary>
		public static string ConcatObjects(params object[] values)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			StringBuilder stringBuilder = new StringBuilder();
			foreach (object obj in values)
			{
				if (obj != null)
				{
					stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0}", new object[]
					{
						obj
					});
				}
			}
			return stringBuilder.ToString();
		}
		public static string Format(string format, params object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
		public static string Format(string format, object arg0)
		{
			return string.Format(CultureInfo.InvariantCulture, format, new object[]
			{
				arg0
			});
		}
		public static string Format(string format, object arg0, object arg1)
		{
			return string.Format(CultureInfo.InvariantCulture, format, new object[]
			{
				arg0,
				arg1
			});
		}
		public static string Format(string format, object arg0, object arg1, object arg2)
		{
			return string.Format(CultureInfo.InvariantCulture, format, new object[]
			{
				arg0,
				arg1,
				arg2
			});
		}
		public static string Replace(string str, string oldValue, string newValue)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str", "String cannot be null.");
			}
			return str.Replace(oldValue, newValue);
		}
		public static char ToLowerInvariant(char c)
		{
			return char.ToLower(c, CultureInfo.InvariantCulture);
		}
		public static char ToUpperInvariant(char c)
		{
			return char.ToUpper(c, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Each pair of characters makes one byte, the first giving the high four bits: "1f"
		/// becomes 0x1F (31). Empty input gives an empty array, odd length throws
		/// ArgumentException, and a non-hex character throws FormatException naming its position.
		/// </summary>
		public static byte[] FromHexString(string data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data", "String cannot be null.");
			}
			if (data.Length == 0)
			{
				return new byte[0];
			}
			if (data.Length % 2 == 1)
			{
				throw new ArgumentException("String has invalid length.", "data");
			}
			byte[] array = new byte[data.Length / 2];
			int index = 0;
			int position = 0;
			while (index < array.Length)
			{
				array[index] = (byte)((StringHelper.ParseHexDigit(data, position) << 4 | StringHelper.ParseHexDigit(data, position + 1)));
				index++;
				position += 2;
			}
			return array;
		}
		private static int ParseHexDigit(string data, int position)
		{
			char c = data[position];
			if (c >= '0' && c <= '9')
			{
				return c - '0';
			}
			if (c >= 'a' && c <= 'f')
			{
				return c - 'a' + 10;
			}
			if (c >= 'A' && c <= 'F')
			{
				return c - 'A' + 10;
			}
			throw new FormatException(StringHelper.Format("Character at position {0} is not a valid hexadecimal digit.", position));
		}
		/// <summary>
		/// Two lowercase digits per byte, so {10, 255} gives "0aff", which FromHexString reads
		/// back.
		/// </summary>
		public static string ToHexString(byte[] data)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < data.Length; i++)
			{
				StringBuilderExtensions.AppendFormatInvariant(stringBuilder, "{0:x2}", data[i]);
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// int.TryParse and long.TryParse without a format provider follow the current culture,
		/// unlike TryParseDateTime, which uses the invariant culture.
		/// </summary>
		public static bool TryParseInt32(string value, out int result)
		{
			return int.TryParse(value, out result);
		}
		public static bool TryParseInt64(string value, out long result)
		{
			return long.TryParse(value, out result);
		}
		public static bool TryParseDateTime(string value, out DateTime result)
		{
			return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
		}
		public static bool TryParseEnum<TEnum>(string value, bool ignoreCase, out TEnum result) where TEnum : struct
		{
			return Enum.TryParse<TEnum>(value, ignoreCase, out result);
		}
		/// <summary>
		/// Offsets for mail-header zone abbreviations. Matching ignores case because the name is
		/// upper-cased first. Unknown names throw HeaderFormatException rather than falling back to zero.
		/// </summary>
		public static TimeSpan GetTimeZoneOffset(string zone)
		{
			string upperInvariant = zone.ToUpperInvariant();
			switch (upperInvariant)
			{
			case "UT":
			case "UTC":
			case "GMT":
			case "Z":
				return TimeSpan.Zero;
			case "AST":
				return new TimeSpan(-4, 0, 0);
			case "ADT":
				return new TimeSpan(-3, 0, 0);
			case "EST":
				return new TimeSpan(-5, 0, 0);
			case "EDT":
				return new TimeSpan(-4, 0, 0);
			case "CST":
				return new TimeSpan(-6, 0, 0);
			case "CDT":
				return new TimeSpan(-5, 0, 0);
			case "MST":
				return new TimeSpan(-7, 0, 0);
			case "MDT":
				return new TimeSpan(-6, 0, 0);
			case "PST":
				return new TimeSpan(-8, 0, 0);
			case "PDT":
				return new TimeSpan(-7, 0, 0);
			default:
				throw new HeaderFormatException(StringHelper.Format("Unknown time zone ({0}).", zone));
			}
		}
		/// <summary>
		/// Accepts one or two hex digits, optionally after a "0x" or "0X" prefix: "F", "ff" and
		/// "0x1F" pass, while "0x", "x1", "123" and "0x123" fail. A non-hex character is only
		/// allowed at index 1, only if it is 'x' or 'X', and only after a '0'.
		/// </summary>
		public static bool TryParseHexByte(string value, out byte result)
		{
			result = 0;
			if (value == null || value.Length == 0)
			{
				return false;
			}
			if (value.Length > 4)
			{
				return false;
			}
			bool hasPrefix = false;
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if ((c < '0' || c > '9') && (c < 'a' || c > 'f') && (c < 'A' || c > 'F'))
				{
					if (i != 1)
					{
						return false;
					}
					if (c != 'x' && c != 'X')
					{
						return false;
					}
					if (value[0] != '0')
					{
						return false;
					}
					hasPrefix = true;
				}
			}
			if (hasPrefix)
			{
				if (value.Length == 2)
				{
					return false;
				}
			}
			else if (value.Length > 2)
			{
				return false;
			}
			// The checks above leave at most two digits, so the value cannot pass 255 here.
			result = Convert.ToByte(value, 16);
			return true;
		}
		/// <summary>
		/// Same checks as TryParseHexByte with room for eight digits: at most 10 characters with
		/// the prefix, 8 without.
		/// </summary>
		public static bool TryParseHexInt32(string value, out int result)
		{
			result = 0;
			if (value == null || value.Length == 0)
			{
				return false;
			}
			if (value.Length > 10)
			{
				return false;
			}
			bool hasPrefix = false;
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if ((c < '0' || c > '9') && (c < 'a' || c > 'f') && (c < 'A' || c > 'F'))
				{
					if (i != 1)
					{
						return false;
					}
					if (c != 'x' && c != 'X')
					{
						return false;
					}
					if (value[0] != '0')
					{
						return false;
					}
					hasPrefix = true;
				}
			}
			if (hasPrefix)
			{
				if (value.Length == 2)
				{
					return false;
				}
			}
			else if (value.Length > 8)
			{
				return false;
			}
			try
			{
				result = Convert.ToInt32(value, 16);
				return true;
			}
			catch
			{
			}
			return false;
		}
		public static string ToBase32(byte[] data)
		{
			return StringHelper.ToBase32(data, StringHelper.Base32Options.None);
		}
		/// <summary>
		/// With AllowNull, null becomes "0", a string ToBase32 never produces otherwise, since its
		/// output comes in groups of eight characters; an empty array gives "".
		/// </summary>
		public static string ToBase32(byte[] data, StringHelper.Base32Options options)
		{
			if (data == null)
			{
				if ((options & StringHelper.Base32Options.AllowNull) == StringHelper.Base32Options.None)
				{
					throw new ArgumentNullException("data");
				}
				return "0";
			}
			StringBuilder result = new StringBuilder();
			MemoryStream memoryStream = new MemoryStream(data);
			while (true)
			{
				// A fresh zeroed buffer each pass. A short read can only be the last block, so it
				// is padded and ends the loop, and at most one partial block is ever encoded.
				byte[] array = new byte[5];
				int read = memoryStream.Read(array, 0, array.Length);
				if (read == 0)
				{
					break;
				}
				if (read != array.Length)
				{
					StringHelper.EncodeBase32FinalBlock(array, read, result);
					break;
				}
				StringHelper.EncodeBase32Block(array, result);
			}
			return result.ToString();
		}
		/// <summary>
		/// The five bytes are packed big-endian into one 40-bit value. Each of the eight steps
		/// applies Base32Masks[i] and a right shift that falls from 35 by 5, and the result indexes
		/// Base32Alphabet for one output character.
		/// </summary>
		private static void EncodeBase32Block(byte[] block, StringBuilder result)
		{
			long value = block[0];
			for (int i = 1; i < 5; i++)
			{
				value <<= 8;
				value += block[i];
			}
			int shift = 35;
			for (int i = 0; i < 8; i++)
			{
				int index = (int)((value & StringHelper.Base32Masks[i]) >> shift);
				result.Append(StringHelper.Base32Alphabet[index]);
				shift -= 5;
			}
		}
		/// <summary>
		/// Missing bytes count as zero but are still shifted, so the value has the same layout as a
		/// full block. Characters are written while fewer bits are written than the input holds,
		/// and padding fills the rest: 1 byte (8 bits) gives 2 characters and 6 '=', 2 bytes give 4
		/// characters, 3 bytes give 5, and 4 bytes give 7. These are the padding positions
		/// DecodeBase32Block accepts.
		/// </summary>
		private static void EncodeBase32FinalBlock(byte[] block, int length, StringBuilder result)
		{
			long value = 0L;
			for (int i = 0; i < 5; i++)
			{
				if (i > 0)
				{
					value <<= 8;
				}
				if (i < length)
				{
					value += block[i];
				}
			}
			int totalBits = length << 3;
			int writtenBits = 0;
			int shift = 35;
			for (int i = 0; i < 8; i++)
			{
				if (writtenBits < totalBits)
				{
					int index = (int)((value & StringHelper.Base32Masks[i]) >> shift);
					result.Append(StringHelper.Base32Alphabet[index]);
					writtenBits += 5;
					shift -= 5;
				}
				else
				{
					result.Append(StringHelper.PaddingChar);
				}
			}
		}
		public static byte[] FromBase32(string data)
		{
			return StringHelper.FromBase32(data, StringHelper.Base32Options.None);
		}
		/// <summary>
		/// Only input whose length is a multiple of 8 decodes. Null (with AllowNull) and empty
		/// input both return EmptyArrays.Bytes. With AllowNull the single character "0" decodes to null;
		/// any other one-character input fails.
		/// </summary>
		public static byte[] FromBase32(string data, StringHelper.Base32Options options)
		{
			if (data == null)
			{
				if ((options & StringHelper.Base32Options.AllowNull) == StringHelper.Base32Options.None)
				{
					throw new ArgumentNullException("data");
				}
				return EmptyArrays.Bytes;
			}
			else
			{
				if (data.Length == 0)
				{
					return EmptyArrays.Bytes;
				}
				if (data.Length == 1)
				{
					if ((options & StringHelper.Base32Options.AllowNull) == StringHelper.Base32Options.None)
					{
						throw new FormatException("Data are not base32 encoded.");
					}
					if (data[0] == '0')
					{
						return null;
					}
				}
				if ((data.Length & 7) > 0)
				{
					throw new FormatException("Data are not base32 encoded.");
				}
				PooledList<byte, PooledArrayProvider<byte>> list = PooledLists.Create<byte>(8);
				// ToCharArray copies the text so it can be sliced into eight-character blocks, all
				// appended in order to the same list.
				ArraySlice<char> underlyingArray = new ArraySlice<char>(data.ToCharArray());
				for (int i = 0; i < data.Length; i += 8)
				{
					StringHelper.DecodeBase32Block(underlyingArray.Slice(i, 8), ref list);
				}
				return list.ToArrayAndRelease();
			}
		}
		private static void DecodeBase32Block(ArraySlice<char> block, ref PooledList<byte, PooledArrayProvider<byte>> output)
		{
			long value = 0L;
			// The index of the first '=' gives how many bytes the block holds, matching what
			// EncodeBase32FinalBlock writes; a first '=' at index 0, 1, 3 or 6 throws.
			int paddingIndex = block.IndexOf(StringHelper.PaddingChar);
			int byteCount;
			switch (paddingIndex)
			{
			case -1:
				byteCount = 5;
				break;
			case 2:
				byteCount = 1;
				break;
			case 4:
				byteCount = 2;
				break;
			case 5:
				byteCount = 3;
				break;
			case 7:
				byteCount = 4;
				break;
			default:
				throw new FormatException("Padding does not match base32 encoding.");
			}
			for (int i = 0; i < block.Count; i++)
			{
				if (i > 0)
				{
					value <<= 5;
				}
				// Letters map from 'A' as 0. Digits subtract 24, so '2' (50) gives 26 and '7'
				// gives 31. '=', the alphabet's last entry, matches neither branch and adds zero
				// bits; a character outside the alphabet is not base32.
				if (Array.IndexOf(StringHelper.Base32Alphabet, block[i]) < 0)
				{
					throw new FormatException("Data are not base32 encoded.");
				}
				if (char.IsLetter(block[i]))
				{
					value += block[i] - StringHelper.LetterOffset;
				}
				else if (char.IsDigit(block[i]))
				{
					value += block[i] - StringHelper.DigitOffset;
				}
			}
			// Eight 5-bit values fill 40 bits, so bytes are taken from the top down at shifts 32,
			// 24, 16, 8 and 0, keeping only byteCount of them: a block padded from index 2 yields
			// just its first byte.
			int shift = 32;
			for (int j = 0; j < byteCount; j++)
			{
				output.Add((byte)(value >> shift & 255L));
				shift -= 8;
			}
		}
		/// <summary>
		/// Only ASCII letters count, unlike char.IsLetter, which also accepts letters from other
		/// scripts.
		/// </summary>
		public static bool IsAsciiLetter(char c)
		{
			if ((c < 'a' || c > 'z') && (c < 'A' || c > 'Z'))
			{
				return false;
			}
			return true;
		}
		public static bool IsAsciiDigit(char c)
		{
			return c >= '0' && c <= '9';
		}
		public static bool IsAsciiLetterOrDigit(char c)
		{
			return StringHelper.IsAsciiLetter(c) || StringHelper.IsAsciiDigit(c);
		}
		/// <summary>
		/// Empty text returns false here; the range overload would throw on it, because start 0 is
		/// not inside an empty string.
		/// </summary>
		public static bool IsDigits(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			if (text.Length == 0)
			{
				return false;
			}
			return StringHelper.IsDigits(text, 0, text.Length);
		}
		/// <summary>
		/// start must lie inside the text even when count is 0, and start + count must not pass the
		/// end; for "a12", start 1 with count 2 returns true.
		/// </summary>
		public static bool IsDigits(string text, int start, int count)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			if (start < 0 || start >= text.Length)
			{
				throw new ArgumentException("start");
			}
			if (count < 0 || start + count > text.Length)
			{
				throw new ArgumentException("count");
			}
			for (int i = 0; i < count; i++)
			{
				if (!StringHelper.IsAsciiDigit(text[start++]))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Unlike IsDigits, an empty string returns true, since no character fails.
		/// </summary>
		public static bool IsAlphanumeric(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			for (int i = 0; i < text.Length; i++)
			{
				if (!StringHelper.IsAsciiLetterOrDigit(text[i]))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// A null or empty allowedChars falls back to the plain check; otherwise each character
		/// must be an ASCII letter, an ASCII digit or one of allowedChars.
		/// </summary>
		public static bool IsAlphanumeric(string text, params char[] allowedChars)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			if (allowedChars == null || allowedChars.Length == 0)
			{
				return StringHelper.IsAlphanumeric(text);
			}
			for (int i = 0; i < text.Length; i++)
			{
				if (!StringHelper.IsAsciiLetterOrDigit(text[i]) && Array.IndexOf<char>(allowedChars, text[i]) < 0)
				{
					return false;
				}
			}
			return true;
		}
		public static bool EqualsOrdinal(this string a, string b)
		{
			return string.Equals(a, b, StringComparison.Ordinal);
		}
		public static bool EqualsOrdinalIgnoreCase(this string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Control characters here are those below U+0020 and from U+007F to U+009F. With none
		/// present, the same string instance is returned without building a new one. Otherwise each
		/// control character becomes one replacement, tabs are kept when keepTabs is set, and with
		/// collapseCrLf a CR directly followed by LF gives a single replacement: "a\r\nb" with '_'
		/// gives "a_b", or "a__b" without collapsing.
		/// </summary>
		public static string ReplaceControlCharacters(string text, char replacement, bool keepTabs = true, bool collapseCrLf = true)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			int first = -1;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c < ' ' || (c >= '\u007f' && c < '\u00a0'))
				{
					first = i;
					break;
				}
			}
			if (first < 0)
			{
				return text;
			}
			StringBuilder stringBuilder = new StringBuilder(text.Length);
			stringBuilder.Append(text, 0, first);
			for (int i = first; i < text.Length; i++)
			{
				char c = text[i];
				if (c < ' ' || (c >= '\u007f' && c < '\u00a0'))
				{
					if (keepTabs && c == '\t')
					{
						stringBuilder.Append(c);
					}
					else
					{
						stringBuilder.Append(replacement);
						if (collapseCrLf && c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						{
							i++;
						}
					}
				}
				else
				{
					stringBuilder.Append(c);
				}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Indices 0 to 31 are the encoding characters; the trailing '=' lets the membership check
		/// in DecodeBase32Block accept padding.
		/// </summary>
		private static readonly char[] Base32Alphabet = new char[]
		{
			'A',
			'B',
			'C',
			'D',
			'E',
			'F',
			'G',
			'H',
			'I',
			'J',
			'K',
			'L',
			'M',
			'N',
			'O',
			'P',
			'Q',
			'R',
			'S',
			'T',
			'U',
			'V',
			'W',
			'X',
			'Y',
			'Z',
			'2',
			'3',
			'4',
			'5',
			'6',
			'7',
			'='
		};
		/// <summary>
		/// Entry i is paired with a shift of 35 - 5 * i in both encoders to pick the i-th character
		/// of a block, so entries and shifts must stay in step.
		/// </summary>
		private static readonly long[] Base32Masks = new long[]
		{
			1065151889408L,
			33285996544L,
			1040187392L,
			32505856L,
			1015808L,
			31744L,
			992L,
			31L
		};
		private static int LetterOffset = 65;
		private static int DigitOffset = 24;
		/// <summary>
		/// EncodeBase32FinalBlock writes this character and DecodeBase32Block searches for it, so
		/// both sides change together.
		/// </summary>
		private static char PaddingChar = '=';
	}
}
