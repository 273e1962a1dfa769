/*
 * Defines the base of a JSON token tree, where every token has a TokenType and an optional source
 * range. Implicit conversions turn CLR values into JValue tokens that keep their value as text.
 * Explicit casts parse that text back and throw JsonException when the token kind does not fit.
 * Accept dispatches on TokenType to the matching JTokenVisitor method, and DeepEquals compares
 * trees that way. Writing goes through JsonSerializer with JsonFormattingSettings, and reading
 * goes through JsonParser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using qbmws;

namespace MailConverter
{
    internal abstract class JToken : IEnumerable<JToken>
    {
        /// <summary>
        /// Marks a token with no source range.
        /// </summary>
        public const int UndefinedPosition = -1;
        public static readonly JToken[] EmptyArray = new JToken[0];
        private const string CastNotSupported = "Cast is not supported.";

        private const string OperationNotSupported = "{0} does not support this operation.";

        /// <summary>
        /// A start of UndefinedPosition is allowed, but any other negative start throws, and the
        /// end may not lie before the start. Defaults pass, and start 5 with end 7 passes. Start 5
        /// with the default end of -1 throws, so a token given a start must also get an end.
        /// </summary>
        protected JToken(JTokenType tokenType, long startPosition = UndefinedPosition, long endPosition = UndefinedPosition)
        {
            if (tokenType == JTokenType.None)
                throw new ArgumentException("jTokenType");

            if (startPosition != UndefinedPosition && startPosition < 0)
                throw new ArgumentOutOfRangeException("startPosition");

            if (endPosition < startPosition)
                throw new ArgumentOutOfRangeException("endPosition");
    
            TokenType = tokenType;
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        public JTokenType TokenType { get; private set; }
        public long StartPosition { get; private set; }
        public long EndPosition { get; private set; }
        /// <summary>
        /// True whenever a start was given, including a start of 0.
        /// </summary>
        public bool HasPosition { get { return StartPosition > -1; } }

        /// <summary>
        /// Throws for every token type that does not override it, JValue among them, and the
        /// message names the runtime type.
        /// </summary>
        public virtual JToken this[string propertyName]
        {
            get
            {
                throw new JsonException(string.Format(OperationNotSupported, GetType().Name));
            }
            set
            {
                throw new JsonException(string.Format(OperationNotSupported, GetType().Name));
            }
        }

        /// <summary>
        /// Each conversion stores its value as text. A null input gives a new Null token holding
        /// "null", not a shared instance. Numbers use invariant culture, so 1.5 is always stored as
        /// "1.5" whatever the thread culture.
        /// </summary>
        public static implicit operator JToken(string value)
        {
            return value == null
                ? new JValue(JValueType.Null, "null")
                : new JValue(JValueType.String, value);
        }

        /// <summary>
        /// A char becomes a one-character String value, not a Number, which is why the char? cast
        /// accepts only strings of length one.
        /// </summary>
        public static implicit operator JToken(char? value)
        {
            return value != null
                ? new JValue(JValueType.String, Convert.ToString(value.Value, CultureInfo.InvariantCulture))
                : new JValue(JValueType.Null, "null");
        }

        public static implicit operator JToken(float? value)
        {
            return value != null
                ? new JValue(JValueType.Number, Convert.ToString(value.Value, CultureInfo.InvariantCulture))
                : new JValue(JValueType.Null, "null");
        }

        public static implicit operator JToken(double? value)
        {
            return value != null
                ? new JValue(JValueType.Number, Convert.ToString(value.Value, CultureInfo.InvariantCulture))
                : new JValue(JValueType.Null, "null");
        }

        public static implicit operator JToken(decimal? value)
        {
            return value != null
                ? new JValue(JValueType.Number, Convert.ToString(value.Value, CultureInfo.InvariantCulture))
                : new JValue(JValueType.Null, "null");
        }

        public static implicit operator JToken(int? value)
        {
            return value != null
                ? new JValue(JValueType.Number, Convert.ToString(value.Value, CultureInfo.InvariantCulture))
                : new JValue(JValueType.Null, "null");
        }

        public static implicit operator JToken(byte? value)
        {
            return value != null
                ? new JValue(JValueType.Number, Convert.ToString(value.Value, CultureInfo.InvariantCulture))
                : new JValue(JValueType.Null, "null");
        }

        public static implicit operator JToken(long? value)
        {
            return value != null
                ? new JValue(JValueType.Number, Convert.ToString(value.Value, CultureInfo.InvariantCulture))
                : new JValue(JValueType.Null, "null");
        }

        public static implicit operator JToken(short? value)
        {
            return value != null
                ? new JValue(JValueType.Number, Convert.ToString(value.Value, CultureInfo.InvariantCulture))
                : new JValue(JValueType.Null, "null");
        }

        /// <summary>
        /// Booleans are stored as lower-case "true" or "false", the same text JValue(bool)
        /// produces.
        /// </summary>
        public static implicit operator JToken(bool? value)
        {
            return value != null
                ? new JValue(JValueType.Boolean, value.Value ? "true" : "false")
                : new JValue(JValueType.Null, "null");
        }

        /// <summary>
        /// DateTime and Guid go through JValue constructors, so they become String values in
        /// round-trip and hyphenated form, which the DateTime? and Guid? casts parse back.
        /// </summary>
        public static implicit operator JToken(DateTime? value)
        {
            return value != null
                ? new JValue(value.Value)
                : new JValue(JValueType.Null, "null");
        }

        public static implicit operator JToken(Guid? value)
        {
            return value != null
                ? new JValue(value.Value)
                : new JValue(JValueType.Null, "null");
        }
        
        /// <summary>
        /// Only value tokens cast to string. A Null token gives null, not the text "null".
        /// </summary>
        public static explicit operator string(JToken jToken)
        {
            if (jToken == null)
                return null;

            // Objects, arrays and properties throw here. Any value kind passes, so a Number or
            // Boolean returns its stored text, such as "1.5" or "true", unlike the nullable casts,
            // which check the value kind.
            if (jToken.TokenType != JTokenType.Value)
                throw new JsonException(CastNotSupported);

            var val = jToken as JValue;
            return val.ValueType == JValueType.Null
                ? null
                : val.Value;
        }

        /// <summary>
        /// Every nullable cast below follows the same rule. A null token or a Null value gives
        /// null, and a value of the wrong kind throws JsonException.
        /// </summary>
        public static explicit operator float?(JToken jToken)
        {
            if (jToken == null)
                return null;

            // Any token that is not a JValue, such as an object or array, throws the same
            // JsonException as a value of the wrong kind.
            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.Number)
                throw new JsonException(CastNotSupported);

            return Convert.ToSingle(value.Value, CultureInfo.InvariantCulture);
        }

        public static explicit operator double?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.Number)
                throw new JsonException(CastNotSupported);

            return Convert.ToDouble(value.Value, CultureInfo.InvariantCulture);
        }

        public static explicit operator decimal?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.Number)
                throw new JsonException(CastNotSupported);
            
            // Float styles take an exponent too, as in "1E-07", the text a small double gets.
            return decimal.Parse(value.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static explicit operator int?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.Number)
                throw new JsonException(CastNotSupported);
            
            // Convert.ToInt32 reads integer text only. A Number stored as "1.5" or "1E3" throws
            // FormatException, and "3000000000" throws OverflowException; neither becomes
            // JsonException.
            return Convert.ToInt32(value.Value, CultureInfo.InvariantCulture);
        }

        public static explicit operator byte?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.Number)
                throw new JsonException(CastNotSupported);

            // Text outside 0 to 255, such as "300", throws OverflowException.
            return Convert.ToByte(value.Value, CultureInfo.InvariantCulture);
        }

        public static explicit operator char?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            // Only a String value of exactly one character converts. An empty string is rejected
            // here, as is "ab".
            if (value.ValueType != JValueType.String || value.Value.Length != 1)
                throw new JsonException(CastNotSupported);

            return Convert.ToChar(value.Value, CultureInfo.InvariantCulture);
        }

        public static explicit operator long?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.Number)
                throw new JsonException(CastNotSupported);

            return Convert.ToInt64(value.Value, CultureInfo.InvariantCulture);
        }

        public static explicit operator short?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.Number)
                throw new JsonException(CastNotSupported);

            return Convert.ToInt16(value.Value, CultureInfo.InvariantCulture);
        }

        public static explicit operator bool?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.Boolean)
                throw new JsonException(CastNotSupported);
            
            // Convert.ToBoolean ignores case, so a stored "True" also gives true, while other text
            // throws FormatException.
            return Convert.ToBoolean(value.Value, CultureInfo.InvariantCulture);
        }

        public static explicit operator DateTime?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.String)
                throw new JsonException(CastNotSupported);

            // RoundtripKind keeps the Kind the text encodes. A value written by JValue(DateTime)
            // in "O" form comes back with the same Kind, and a trailing Z gives Utc.
            return DateTime.Parse(value.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public static explicit operator Guid?(JToken jToken)
        {
            if (jToken == null)
                return null;

            var value = jToken as JValue ?? throw new JsonException(CastNotSupported);
            if (value.ValueType == JValueType.Null)
                return null;

            if (value.ValueType != JValueType.String)
                throw new JsonException(CastNotSupported);

            // Guid.Parse takes no culture and accepts several layouts, including the hyphenated
            // "D" form that JValue(Guid) writes.
            return Guid.Parse(value.Value);
        }

        /// <summary>
        /// Yields no tokens unless a subclass overrides it, and JValue does not.
        /// </summary>
        public virtual IEnumerator<JToken> GetEnumerator()
        {
            return Enumerable.Empty<JToken>().GetEnumerator();
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Each token is cast to the class matching its TokenType, so a subclass must pair the
        /// right class with the right TokenType. A type outside these four, which the constructor
        /// lets through since it rejects only None, throws ArgumentOutOfRangeException.
        /// </summary>
        public void Accept<TContext>(JTokenVisitor<TContext> visitor, TContext context)
        {
            switch (TokenType)
            {
                case JTokenType.Value:
                    visitor.VisitValue((JValue)this, context);
                    break;
                case JTokenType.Object:
                    visitor.VisitObject((JObject)this, context);
                    break;
                case JTokenType.Array:
                    visitor.VisitArray((JArray)this, context);
                    break;
                case JTokenType.Property:
                    visitor.VisitProperty((JProperty)this, context);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Uses JsonFormattingSettings.Default, the same settings ToJsonString uses.
        /// </summary>
        public virtual void WriteTo(TextWriter writer)
        {
            WriteTo(writer, JsonFormattingSettings.Default);
        }

        public virtual void WriteTo(TextWriter writer, JsonFormattingSettings settings)
        {
            JsonSerializer.Serialize(this, settings, writer);
        }

        public virtual string ToJsonString()
        {
            return JsonSerializer.ToJson(this, JsonFormattingSettings.Default);
        }

        /// <summary>
        /// Tokens of different kinds are unequal before any visiting. Otherwise DeepEqualsVisitor
        /// walks this token with a context holding the other one and leaves its verdict in
        /// AreEqual. JValue overrides this with plain value equality.
        /// </summary>
        public virtual bool DeepEquals(JToken other)
        {
            if (other == null || other.TokenType != TokenType)
                return false;

            var context = new DeepEqualsContext(other);
            Accept(DeepEqualsVisitor.Instance, context);
            return context.AreEqual;
        }

        /// <summary>
        /// The generic forms ask JsonParser for a token of type TJResult; the plain forms return
        /// whatever token the input holds.
        /// </summary>
        public static TJResult Load<TJResult>(Stream stream) where TJResult : JToken
        {
            return JsonParser.Read<TJResult>(stream);
        }

        public static TJResult Parse<TJResult>(string json) where TJResult : JToken
        {
            return JsonParser.Parse<TJResult>(json);
        }

        public static JToken Load(Stream stream)
        {
            return JsonParser.Read(stream);
        }

        public static JToken Parse(string json)
        {
            return JsonParser.Parse(json);
        }
    }
}
