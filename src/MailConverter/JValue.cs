/*
 * Represents a JSON leaf as a value kind plus its text, with constructors that format CLR values
 * in the invariant culture. Equality and hashing use only the kind and the exact text. So a Number
 * "1" differs from a Number "1.0" and from a String "1". Reading and parsing go through JsonParser
 * with JValue as the target type.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using qbmws;

namespace MailConverter
{
    [DebuggerDisplay("ValueType: {ValueType}, Value: {Value}")]
    internal class JValue : JToken, IEquatable<JValue>
    {
        /// <summary>
        /// One shared instance, unlike the implicit conversions on JToken, which create a new Null
        /// value each time.
        /// </summary>
        public static JValue Null = new JValue(JValueType.Null, "null");

        /// <summary>
        /// Rejects JValueType.None. The text is stored without being checked against the kind, so a
        /// mismatch shows only when a cast parses it.
        /// </summary>
        public JValue(JValueType valueType, string value, long startPosition = JToken.UndefinedPosition, long endPosition = JToken.UndefinedPosition)
            : base(JTokenType.Value, startPosition, endPosition)
        {
            if (valueType == JValueType.None)
                throw new ArgumentException("valueType");

            ValueType = valueType;
            Value = value;
        }

        /// <summary>
        /// A null string becomes a Null value with the text "null", which matches the implicit
        /// string conversion on JToken.
        /// </summary>
        public JValue(string value)
            : base(JTokenType.Value)
        {
            if (value == null)
            {
                ValueType = JValueType.Null;
                Value = "null";
            }
            else
            {
                ValueType = JValueType.String;
                Value = value;
            }
        }

        public JValue(bool value)
            : this(JValueType.Boolean, value ? "true" : "false")
        {
        }

        public JValue(int value)
            : this(JValueType.Number, Convert.ToString(value, CultureInfo.InvariantCulture))
        {
        }

        public JValue(long value)
            : this(JValueType.Number, Convert.ToString(value, CultureInfo.InvariantCulture))
        {
        }

        public JValue(double value)
            : this(JValueType.Number, Convert.ToString(value, CultureInfo.InvariantCulture))
        {
        }

        public JValue(float value)
            : this(JValueType.Number, Convert.ToString(value, CultureInfo.InvariantCulture))
        {
        }

        public JValue(decimal value)
            : this(JValueType.Number, Convert.ToString(value, CultureInfo.InvariantCulture))
        {
        }

        /// <summary>
        /// "O" is the round-trip form, which keeps the Kind marker and fractional ticks and parses
        /// back through the DateTime? cast.
        /// </summary>
        public JValue(DateTime value)
            : this(JValueType.String, value.ToString("O", CultureInfo.InvariantCulture))
        {
        }

        /// <summary>
        /// "D" gives 32 hex digits in hyphenated groups with no braces.
        /// </summary>
        public JValue(Guid value)
            : this(JValueType.String, value.ToString("D", CultureInfo.InvariantCulture))
        {
        }

        public JValueType ValueType { get; private set; }

        public string Value { get; private set; }

        /// <summary>
        /// True for numbers whose text has no dot and no exponent. For example "42" counts as an
        /// integer and "42.0" and "1E-07" do not.
        /// </summary>
        public bool IsInteger
        {
            get 
            {
                return ValueType == JValueType.Number && Value.IndexOfAny(new[] { '.', 'e', 'E' }) < 0;
            }
        }

        /// <summary>
        /// Null or empty text comes back unchanged, since EscapeJson returns it as is.
        /// </summary>
        public string GetEscapedValue()
        {
            return Value.EscapeJson();
        }

        public bool Equals(JValue other)
        {
            if (other == null)
                return false;

            // && binds tighter than ||, so this reads as the same reference, or the same kind with
            // text compared ordinally.
            return ReferenceEquals(this, other) 
                || ValueType == other.ValueType 
                && Value == other.Value;
        }

        public override bool DeepEquals(JToken other)
        {
            // The argument is a JToken, so this calls Equals(object), which also requires the
            // exact same runtime type.
            return Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (obj.GetType() != this.GetType())
                return false;

            return Equals((JValue)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same two fields that Equals compares, so equal values always hash
                // alike.
                return ((int)ValueType * 397) ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }

        public override string ToString()
        {
            return string.Format("ValueType: {0}, Value: {1}", ValueType, Value);
        }

        public static JValue LoadValue(Stream stream)
        {
            return JsonParser.Read<JValue>(stream);
        }

        public static JValue ParseValue(string json)
        {
            return JsonParser.Parse<JValue>(json);
        }
    }
}
