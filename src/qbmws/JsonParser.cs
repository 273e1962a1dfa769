/*
 * Turns JSON text, from a string or a stream, into a tree of JToken nodes, each carrying the start
 * and end positions it was read from. The entry points pick a char-source struct and run a fresh
 * Parser over it. The parser descends recursively from ParseValue, which picks the object, array,
 * string, number or literal reader from the first char. Those readers share one StringBuilder
 * buffer and the line and column counters that every error message reports. Numbers keep their
 * text and strings are unescaped; any failure during parsing that is not a JsonException is
 * wrapped in one.
 */
namespace qbmws {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using MailConverter;

    internal static class JsonParser {
        // Note: based on http://www.ietf.org/rfc/rfc4627.txt
        private static readonly JToken[] EmptyArray = new JToken[0];

        /// <summary>
        /// Reads the JSON document from specified <paramref name="jsonStream"/>.
        /// </summary>
        /// <param name="jsonStream">The stream to read JSON document from.</param>
        /// <returns>The JSON document readed from <paramref name="jsonStream"/>.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="jsonStream"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="JsonException">
        /// The input contains an invalid JSON document.
        /// </exception>
        public static JToken Read(Stream jsonStream) {
            if (jsonStream == null)
                throw new ArgumentNullException("jsonStream");

            // The stream is wrapped in a StreamReader with the encoding given here, and the parser
            // reads chars through it, so token positions for stream input are counts of chars
            // read.
            return new Parser<StreamCharSource>(new StreamReader(jsonStream, Rebex.EncodingTools.UTF8)).Parse();
        }

        /// <summary>
        /// Parses the JSON document.
        /// </summary>
        /// <param name="json">The JSON source.</param>
        /// <returns>The JSON document.</returns>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="json"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="JsonException">
        /// The <paramref name="json"/> is not a valid JSON document.
        /// </exception>
        public static JToken Parse(string json) {
            // Null and "" both fail here with ArgumentException, so the parser's own empty-input
            // JsonException is reached only by text made entirely of whitespace, such as " \n".
            if (string.IsNullOrEmpty(json))
                throw new ArgumentException("json");
            return new Parser<StringCharSource>(json).Parse();
        }

        #region Generic methods

        /// <summary>
        /// Reads the JSON document from specified <paramref name="jsonStream"/>.
        /// </summary>
        /// <typeparam name="TJResult">The type of the JSON document.</typeparam>
        /// <param name="jsonStream">The stream to read JSON document from.</param>
        /// <returns>
        /// The JSON document readed from <paramref name="jsonStream"/>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="jsonStream"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="JsonException">
        /// The input contains an invalid JSON document.
        /// </exception>
        public static TJResult Read<TJResult>(Stream jsonStream) where TJResult : JToken => (TJResult)Read(jsonStream);

        /// <summary>
        /// Parses the JSON document.
        /// </summary>
        /// <typeparam name="TJResult">The type of the JSON document.</typeparam>
        /// <param name="json">The JSON source.</param>
        /// <returns>The parsed JSON document.</returns>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="json"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="JsonException">
        /// The <paramref name="json"/> is not a valid JSON document.
        /// </exception>
        public static TJResult Parse<TJResult>(string json) where TJResult : JToken => (TJResult)Parse(json);
        #endregion

        #region Private classes

        /// <summary>
        /// Gives the parser one interface over a string and a stream. Positions are char offsets
        /// passed between GetPosition and Seek. Read and Peek expect the caller to have checked
        /// IsEnd, and the two implementations behave differently when it has not. Because Parser
        /// constrains its source to a struct, calls are bound to the struct without boxing.
        /// </summary>
        private interface ICharSource {
            char Read();

            void ReadBlock(ArraySlice<char> block);

            void AppendTo(StringBuilder target, int count);

            string ReadString(int count);

            char Peek();

            bool IsEnd();

            void Seek(long position);
            long GetPosition();

            void SetSource(object value);

            bool IsStringSource { get; }

            bool CanRead(int count);
        }

        private struct StreamCharSource : ICharSource {
            [WriteOnce] private StreamReader reader;
            private long position;

            public char Read() {
                var value = (ushort)reader.Read();
                position++;
                return (char)value;
            }

            /// <summary>
            /// Adds the number of chars the reader actually delivered, which near the end of the
            /// stream can be fewer than block.Count.
            /// </summary>
            public void ReadBlock(ArraySlice<char> block) => position += reader.ReadBlock(block.UnderlyingArray, block.Offset, block.Count);

            public string ReadString(int count) {
                // The pooled buffer may be larger than count, so only a slice of exactly count
                // chars is filled; the string constructor copies those chars out before the buffer
                // is released.
                var pooled = PooledLists.WithCapacity<char>(count);
                var whole = pooled.GetBuffer();
                var slice = whole.Slice(0, count);
                ReadBlock(slice);
                var result = new string(slice.UnderlyingArray, 0, count);
                pooled.Release();
                return result;
            }
            public char Peek() => (char)reader.Peek();
            public bool IsEnd() => reader.EndOfStream;
            /// <summary>
            /// Moves the underlying stream and drops what the reader had already buffered; without
            /// DiscardBufferedData the next Read would return chars from the old position.
            /// </summary>
            public void Seek(long newPosition) {
                reader.BaseStream.Position = newPosition;
                reader.DiscardBufferedData();
                position = newPosition;
            }
            public long GetPosition() => position;

            public void SetSource(object value) => reader = value as StreamReader;

            public bool IsStringSource => false;

            /// <summary>
            /// A negative or overflowing sum makes end zero or less, and that answers false instead
            /// of passing the length check. A stream that cannot seek has no length to check.
            /// </summary>
            public bool CanRead(int count) {
                var end = position + count;
                return end > 0 && (!reader.BaseStream.CanSeek || !(end > reader.BaseStream.Length));
            }

            /// <summary>
            /// Reads the count chars one at a time and advances the position by count, whereas the
            /// string source's AppendTo leaves its position where it was.
            /// </summary>
            public void AppendTo(StringBuilder target, int count) {
                target.EnsureCapacity(target.Length + count);
                for (var i = 0; i < count; i++) {
                    target.Append((char)reader.Read());
                }
                position += count;
            }
        }

        /// <summary>
        /// Indexes the text directly in Read, Peek and Substring, so going past its end throws
        /// instead of returning a marker char.
        /// </summary>
        private struct StringCharSource : ICharSource {
            private int position;
            [WriteOnce] private string text;

            public char Read() {
                // Reading at the end throws IndexOutOfRangeException; Parse wraps that in a
                // JsonException with the generic failure message.
                var value = text[position];
                position++;
                return value;
            }

            public void ReadBlock(ArraySlice<char> block) {
                text.CopyTo(position, block.UnderlyingArray, block.Offset, block.Count);
                position += block.Count;
            }

            public void AppendTo(StringBuilder target, int count) {
                // Appends count chars starting at the current position without moving it; the
                // parser always seeks away before this call and back after it, so the position
                // afterwards is set by that Seek.
                target.Append(text, position, count);
            }

            public string ReadString(int count) {
                var result = text.Substring(position, count);
                position += count;
                return result;
            }

            /// <summary>
            /// Throws at the end, unlike the stream source; so for string input a number cut off
            /// right after '.', 'e' or '-', as in "1.", ends in the wrapped generic failure rather
            /// than the digit message.
            /// </summary>
            public char Peek() => text[position];

            public bool IsEnd() => position >= text.Length;

            public void Seek(long newPosition) => position = (int)newPosition;

            public long GetPosition() => position;

            public void SetSource(object value) => text = value as string;

            public bool IsStringSource => true;

            /// <summary>
            /// The sum is an int, so a count that overflows it wraps negative and answers false, as
            /// does any end past the text.
            /// </summary>
            public bool CanRead(int count) {
                var end = position + count;
                return end > 0 && !(end > text.Length);
            }
        }

        #endregion


        /// <summary>
        /// Recursive-descent reader for one document. Line, column and buffer are per-instance
        /// state, and each public entry point builds a new parser, so the counters start at 1 for
        /// every document.
        /// </summary>
        private sealed class Parser<TSource> where TSource : struct, ICharSource {
            #region Constants
            private const string EmptyInputMessage =
                @"Empty input."; //Empty input

            private const string InvalidDocumentFormat =
                @"JSON document is invalid. Line: {1}. Column: {2}. {0}";

            private const string ParsingFailedMessage =
                @"Parsing of JSON document failed. See inner exception for details.";

            private const string ExpectedEndOfInputMessage =
                @"Expected end of input. Found non-whitespace characters after JSON document."; //Expected end of input. Found non-whitespace characters after JSON document.

            private const string UnterminatedObjectMessage =
                @"Unterminated JSON object definition."; //Unterminated JSON object definition.

            private const string PropertyNameQuoteMessage =
                @"Invalid JSON object definition. JSON object property name must begin with double quote."; //Invalid JSON object definition. JSON object property name must begin with double quote.

            private const string PropertySeparatorMessage =
                @"Invalid JSON object definition. Property definition must be followed by another property definition or by the end of JSON object.";

            private const string PropertyColonMessage =
                @"JSON object property name must be followed by the ':' char."; //JSON object property name must be followed by the ':' char.

            private const string UnterminatedArrayMessage =
                @"Unterminated array definition."; //Unterminated array definition.

            private const string LeadingZeroesFormat =
                @"Number '{0}' is invalid. Leading zeroes are not allowed.";

            private const string FractionDigitMessage =
                @"Number is invalid. Decimal point must have at least one digit."; //Number is invalid. Decimal point must have at least one digit.

            private const string NumberDigitFormat =
                @"Number is invalid. Expected digit. Found unexpected char: '{0}'."; //Number is invalid. Expected digit. Found unexpected char: '{0}'.

            private const string ExponentDigitFormat =
                @"Number exponent is invalid. Expected digit. Found unexpected char: '{0}'.";

            private const string FractionOrExponentMessage =
                @"Number is invalid. Expected fraction or exponent."; //Number is invalid. Expected fraction or exponent.

            private const string ExponentExpectedMessage =
                @"Number is invalid. Expected exponent."; //Number is invalid. Expected exponent.

            private const string UnterminatedStringMessage =
                @"Unterminated string definition."; //Unterminated string definition.

            private const string UnterminatedNumberMessage =
                @"Unterminated number definition."; //Unterminated number definition.

            private const string ExpectedLiteralFormat =
                @"Expected literal value '{0}'."; //Expected literal value '{0}'.

            private const string ArraySeparatorMessage =
                @"Invalid JSON array definition. The definition of an array item must be followed by another array item definition or by the end of JSON array.";

            private const string ExpectedCharFormat =
                @"Expected '{0}' but found '{1}'. {2}";

            private const string ExpectedTwoCharsFormat =
                @"Expected '{0}' or '{1}' but found '{2}'. {3}";

            private const string ExpectedThreeCharsFormat =
                @"Expected '{0}' or '{1}' or '{2}' but found '{3}'. {4}";

            private const string UnexpectedEndFormat =
                @"Unexpected end of input. {0}"; //Unexpected end of input. {0}

            private const string UnexpectedCharFormat =
                // ReSharper disable StringLiteralTypo
                @"Expected start of array|object|string|number|'true' constant|'false' constant|'null' constant. Found unexpected char '{0}'.";

            // ReSharper restore StringLiteralTypo
            #endregion

            private const int InitialBufferCapacity = 32;

            /// <summary>
            /// Kept as a mutable field because Read, Seek and the like change the struct's position
            /// in place; on a readonly field each call would act on a copy and the position would
            /// never advance.
            /// </summary>
            [WriteOnce] private TSource source;
            /// <summary>
            /// Line and column are 1-based and only Next moves them; they give the location printed
            /// in the error messages.
            /// </summary>
            private int line;
            private int column;
            /// <summary>
            /// Shared scratch space for ParseNumber and ParseString; each clears it in a finally
            /// block, so it is empty whenever a value starts.
            /// </summary>
            private readonly StringBuilder buffer;
            /// <summary>
            /// True while a string body is read; Next then counts every char as one column and does
            /// not treat CR or LF as line breaks.
            /// </summary>
            private bool rawMode;

            /// <summary>
            /// SetSource casts with 'as', so each constructor must be paired with the matching
            /// TSource; a StreamReader given to a string source would leave its text null.
            /// </summary>
            public Parser(StreamReader source) : this() => this.source.SetSource(source);

            public Parser(string source) : this() => this.source.SetSource(source);

            /// <summary>
            /// Runs first through this() in both public constructors, so source exists before
            /// SetSource is called on it.
            /// </summary>
            private Parser() {
                line = 1;
                column = 1;
                rawMode = false;
                source = new TSource();
                buffer = new StringBuilder(InitialBufferCapacity);
            }

            /// <summary>
            /// Skips leading whitespace, reads exactly one value, then demands that only whitespace
            /// remains.
            /// </summary>
            public JToken Parse() {
                try {
                    SkipWhitespace();

                    // Reached by whitespace-only input; this message carries no line or column.
                    if (IsEnd())
                        throw new JsonException(EmptyInputMessage);

                    var result = ParseValue();

                    SkipWhitespace();

                    // Only whitespace may follow the top-level value; "true 1" fails here.
                    if (!IsEnd())
                        throw new JsonException(
                            Invariant.Format(InvalidDocumentFormat, ExpectedEndOfInputMessage, line, column));

                    return result;
                }
                catch (JsonException) {
                    // JsonExceptions already carry position text and pass through unchanged;
                    // anything else, such as an index past the end of a string source, a bad hex
                    // escape or a duplicate property name, is wrapped once with the inner
                    // exception kept.
                    throw;
                } catch (Exception ex) {
                    throw new JsonException(ParsingFailedMessage, ex);
                }
            }

            private JToken ParseValue() {
                // The start is taken before whitespace is skipped, so a value's range includes any
                // whitespace in front of it, as with the space before 2 in "[1, 2]".
                var start = GetPosition();

                SkipWhitespace();

                if (IsEnd())
                    ThrowUnexpectedEnd();

                var ch = Peek();

                // The opening quote, brace or bracket is consumed here, while literals and numbers
                // are read from their first char.
                switch (ch) {
                    case '"':
                        Next();
                        var text = ParseString();
                        return new JValue(JValueType.String, text, start, GetPosition());
                    case '{':
                        Next();
                        return ParseObject();
                    case '[':
                        Next();
                        return ParseArray();
                    case 't':
                        ReadLiteral(@"true");
                        return new JValue(JValueType.Boolean, @"true", start, GetPosition());
                    case 'f':
                        ReadLiteral(@"false");
                        return new JValue(JValueType.Boolean, @"false", start, GetPosition());
                    case 'n':
                        ReadLiteral(@"null");
                        return new JValue(JValueType.Null, @"null", start, GetPosition());
                    default:
                        // char.IsDigit is true for any Unicode decimal digit, not only 0 to 9, and
                        // the digit loops below use the same test. A leading '+' falls to the
                        // error below.
                        if (char.IsDigit(ch) || ch == '-') {
                            var number = ParseNumber();
                            return new JValue(JValueType.Number, number, start, GetPosition());
                        }
                        // Invalid JSON.
                        Next();
                        // The bad char was consumed just above, so the column reported is the one
                        // after it.
                        throw new JsonException(
                            Invariant.Format(InvalidDocumentFormat, Invariant.Format(UnexpectedCharFormat, ch), line,
                                column));
                }
            }

            private JToken ParseObject() {
                // The brace was consumed by ParseValue, so the range starts one char back.
                var start = GetPosition() - 1;
                SkipWhitespace();

                if (IsEnd())
                    ThrowUnexpectedEnd(UnterminatedObjectMessage);

                // The end position is read after ParseProperties returns, when the closing brace
                // has been consumed.
                return new JObject(ParseProperties(), start, GetPosition());
            }

            /// <summary>
            /// Reads from just after the opening brace through the closing brace. For
            /// {"a":1,"b":2}: peek '"', read a and 1, peek ',' and consume it, read b and 2, then
            /// peek '}' and consume it, which ends the loop. A comma followed by '}' fails at the
            /// name-quote check, so trailing commas are rejected.
            /// </summary>
            private IDictionary<string, JProperty> ParseProperties() {
                var properties = new Dictionary<string, JProperty>();

                ExpectEither('"', '}', PropertyNameQuoteMessage);

                for (var current = Peek(); current != '}'; current = Next()) {
                    SkipWhitespace();

                    if (IsEnd())
                        ThrowUnexpectedEnd(UnterminatedObjectMessage);

                    Expect('"', PropertyNameQuoteMessage);
                    Next();
                    var property = ParseProperty();
                    // Dictionary.Add throws on a repeated name, so {"a":1,"a":2} fails, wrapped by
                    // Parse in the generic failure message.
                    properties.Add(property.Name, property);

                    // Only peeks; the Next in the loop header consumes the ',' or '}'.
                    ExpectEither(',', '}', PropertySeparatorMessage);
                }

                // For {} the loop never runs and the '}' is still unread, so it is taken here;
                // with any property the loop header has already consumed it.
                if (properties.Count == 0)
                    Next();

                return properties;
            }

            private JProperty ParseProperty() {
                // Taken after the opening quote was consumed, so a property's range starts at the
                // first char of its name and ends after its value.
                var start = GetPosition();
                var name = ParseString();

                SkipWhitespace();

                if (IsEnd())
                    ThrowUnexpectedEnd(UnterminatedObjectMessage);

                Expect(':', PropertyColonMessage);
                Next();
                var value = ParseValue();
                return new JProperty(name, value, start, GetPosition());
            }

            private JArray ParseArray() {
                // The '[' has already been consumed, so the range starts one char back.
                var start = GetPosition() - 1;

                SkipWhitespace();

                if (IsEnd())
                    ThrowUnexpectedEnd(UnterminatedArrayMessage);

                var current = Peek();

                // An empty array is handled before the item loop, which would otherwise try to
                // parse ']' as a value; all empty arrays share the one EmptyArray instance.
                if (current == ']') {
                    Next();
                    return new JArray(EmptyArray, start, GetPosition());
                }

                // Items go into a pooled list starting at capacity 8; ToArrayAndRelease hands the finished
                // items to the array node.
                var items = PooledLists.WithCapacity<JToken>(8);

                // Each pass reads a value, peeks for ']' or ',', then consumes it. For [1,2] the
                // ',' after 1 is consumed and the loop repeats; the ']' after 2 ends it. In [1,]
                // the value after the comma starts with ']', which ParseValue rejects as an
                // unexpected char.
                do {
                    var item = ParseValue();
                    items.Add(item);
                    ExpectEither(']', ',', ArraySeparatorMessage);
                    current = Next();
                } while (current != ']');

                return new JArray(items.ToArrayAndRelease(), start, GetPosition());
            }

            private void ReadLiteral(string literal) {
                var start = column;
                foreach (var expected in literal) {
                    if (Next() != expected)
                        throw new JsonException(
                            Invariant.Format(InvalidDocumentFormat, Invariant.Format(ExpectedLiteralFormat, literal), line, start));
                }
            }

            private string ParseNumber() {
                // The column is taken before any digit is read, where the number starts.
                var startColumn = column; // Note: we're interested for the error's position.

                try {
                    ParseIntegerPart();

                    SkipWhitespace();

                    if (IsEnd()) {
                        // A zero integer with a sign comes back as plain 0, so "-0" yields "0";
                        // other numbers keep their text.
                        return IsZero() ? @"0" : buffer.ToString();
                    }

                    var current = Peek();

                    // These chars end a number that has no fraction or exponent and are left
                    // unread for the object or array reader; whitespace before them was already
                    // skipped, so "[1 ]" gives "1".
                    if (current == '}' || current == ']' || current == ',') {
                        return IsZero() ? @"0" : buffer.ToString();
                    }

                    // Anything else after the integer part fails here, for example the 'x' in "1x"
                    // or the '2' in "1 2".
                    ExpectAny('.', 'e', 'E', FractionOrExponentMessage);

                    // When the next char is 'e' or 'E' the fraction is skipped and the checks
                    // below send it to ParseExponent; after a fraction, a char other than e, E or
                    // a terminator fails there, as in "1.5x".
                    if (current == '.' /*fraction*/) {
                        ParseFraction(startColumn);
                    }

                    SkipWhitespace();

                    if (IsEnd())
                        return buffer.ToString();

                    current = Peek();

                    if (current == '}' || current == ']' || current == ',')
                        return buffer.ToString();

                    ParseExponent();
                    return buffer.ToString();
                }
                finally {
                    // The shared buffer is cleared on every exit, including a throw.
                    buffer.Clear();
                }
            }

            /// <summary>
            /// Appends an optional '-' and the digits to buffer, leaving the first non-digit
            /// unread. Whitespace between the sign and the first digit is skipped, so "- 5" is read
            /// as "-5".
            /// </summary>
            private void ParseIntegerPart() {
                SkipWhitespace();
                var startColumn = column;

                if (IsEnd())
                    ThrowUnexpectedEnd(UnterminatedNumberMessage);

                var current = Peek();

                if (current == '+')
                    Next();

                if (current == '-')
                    buffer.Append(Next());

                SkipWhitespace();
                current = Peek();

                if (!char.IsDigit(current))
                    throw new JsonException(
                        Invariant.Format(InvalidDocumentFormat, Invariant.Format(NumberDigitFormat, current),
                            line, startColumn));

                // Whitespace ends the digits, so "1 2" is two values.
                while (!IsEnd() && char.IsDigit(Peek())) {
                    buffer.Append(Next());
                }

                // The integer part is checked in full, so "00", "05" and "-05" fail here, also
                // before a fraction or exponent.
                CheckLeadingZeroes(startColumn);
            }

            /// <summary>
            /// Appends 'e' or 'E', an optional sign and at least one digit to buffer. Whitespace is
            /// skipped after the letter and after the sign, so "1e + 3" is read as "1e+3".
            /// </summary>
            private void ParseExponent() {
                if (IsEnd())
                    ThrowUnexpectedEnd(UnterminatedNumberMessage);

                SkipWhitespace();

                ExpectEither('e', 'E', ExponentExpectedMessage);

                buffer.Append(Next());
                SkipWhitespace();

                var current = Peek();

                if (current == '+' || current == '-') {
                    buffer.Append(current);
                    Next();

                    if (IsEnd())
                        ThrowUnexpectedEnd(UnterminatedNumberMessage);

                    SkipWhitespace();
                    current = Peek();
                }

                if (!char.IsDigit(current))
                    throw new JsonException(
                        Invariant.Format(InvalidDocumentFormat, Invariant.Format(ExponentDigitFormat, current),
                            line, column));

                while (!IsEnd() && char.IsDigit(Peek())) {
                    buffer.Append(Next());
                }
            }

            /// <summary>
            /// Appends the '.' and its digits; at least one digit must follow, so "1.}" fails with
            /// the fraction-digit message.
            /// </summary>
            private void ParseFraction(int startColumn) {
                if (IsEnd())
                    ThrowUnexpectedEnd(UnterminatedNumberMessage);

                SkipWhitespace();

                Expect('.');

                buffer.Append(Next());
                SkipWhitespace();

                if (!char.IsDigit(Peek()))
                    throw new JsonException(
                        Invariant.Format(InvalidDocumentFormat, Invariant.Format(FractionDigitMessage), line, column));

                while (!IsEnd() && char.IsDigit(Peek())) {
                    buffer.Append(Next());
                }
            }

            /// <summary>
            /// Reads a string body after its opening quote, through the closing quote, and returns
            /// the unescaped text. A stream source appends each resulting char to buffer. A string
            /// source instead tracks a segment of unchanged chars and copies it from the text in
            /// one call when an escape ends it; text with no escape at all is taken with a single
            /// Substring.
            /// </summary>
            private string ParseString() {
                rawMode = true; // Note: we're interested in 'raw' value.
                try {
                    var escaped = false; // Inside 'reverse solidus' sequence?

                    if (IsEnd())
                        ThrowUnexpectedEnd(UnterminatedStringMessage);

                    // segmentStart is the source position of the first unchanged char not yet
                    // copied, and segmentLength counts the chars read since, including the one
                    // just read.
                    var segmentStart = GetPosition(); // Backup position
                    var segmentLength = 0;

                    var isStringSource = source.IsStringSource;

                    while (true) {
                        var current = Next();

                        if (current == '"' && !escaped)
                            break; // Note: we've reached end of current found string

                        var unicodeEscape = false;
                        var simpleEscape = false;

                        // Counted before escape handling, so at a backslash the segment length
                        // includes the backslash itself.
                        segmentLength++;

                        // A letter after a backslash that stands for a control char, like the n in
                        // \n, is replaced by that char; the segment restarts past the letter so it
                        // is not copied again.
                        if (escaped && TryUnescape(ref current)) {
                            simpleEscape = true;
                            segmentStart++;
                            segmentLength = 0;
                        }

                        // A backslash starts an escape only when it is not itself escaped: in \\
                        // the second backslash clears the flag and is kept as a plain char.
                        escaped = current == '\\' && !escaped;

                        if (escaped) {
                            if (IsEnd())
                                ThrowUnexpectedEnd(UnterminatedStringMessage);

                            var next = Peek();

                            if (next == 'u' || next == 'U') {
                                Next();
                                current = ReadUnicodeEscape();
                                escaped = false;
                                unicodeEscape = true;
                            }
                        }

                        // For a string source at an opening backslash, the chars before it are
                        // copied to buffer and the segment moves past it; with segmentLength 1 the
                        // backslash is all there is, so nothing is copied.
                        if (isStringSource & escaped) {
                            if (segmentLength == 1) {
                                segmentLength = 0;
                                segmentStart++;
                            }
                            else {
                                CopyFromSource(segmentStart, segmentLength);
                                segmentStart += segmentLength;
                                segmentLength = 0;
                            }
                        }

                        if (isStringSource & unicodeEscape) {
                            CopyFromSource(segmentStart, segmentLength);
                            segmentStart += segmentLength + 5;
                            segmentLength = 0;
                            buffer.Append(current);
                        }

                        // The stream source appends every char that is not an opening backslash,
                        // including decoded escapes and a '"' after a backslash; the string source
                        // appends only translated control chars here and leaves other escaped
                        // chars in the next segment.
                        if ((!isStringSource && !escaped) | simpleEscape) {
                            buffer.Append(current);
                        }

                        if (IsEnd())
                            ThrowUnexpectedEnd(UnterminatedStringMessage);
                    }

                    // With nothing in buffer and nothing left in the segment the string is empty,
                    // as for "" itself.
                    if (!isStringSource || segmentLength == 0) {
                        if (buffer.Length == 0)
                            return string.Empty;
                    }

                    if (!isStringSource)
                        return buffer.ToString();

                    // When escapes have already put text in buffer, the segment after the last
                    // escape is appended to it before returning.
                    if (buffer.Length > 0 || typeof(TSource) == typeof(StreamCharSource)) {
                        if (segmentLength != 0) {
                            var current = GetPosition();
                            Seek(segmentStart);
                            source.AppendTo(buffer, segmentLength);
                            Seek(current);
                        }

                        return buffer.ToString();
                    }

                    // No escape occurred, so the whole body is one segment: seek back to just
                    // after the opening quote, take it with one Substring, and return to just
                    // after the closing quote.
                    var saved = GetPosition();
                    Seek(segmentStart);
                    var result = source.ReadString(segmentLength);
                    Seek(saved);
                    return result;
                }
                finally {
                    // Cleared on every exit so line tracking resumes and the buffer is empty for
                    // the next value.
                    rawMode = false;
                    buffer.Clear();
                }
            }

            /// <summary>
            /// Handles only these five letters; any other char after a backslash, such as '"', '/'
            /// or another backslash, is kept as itself by the caller.
            /// </summary>
            private bool TryUnescape(ref char value) {
                switch (value) {
                    case 't': // Horizontal tab
                        value = '\t';
                        return true;
                    case 'r': //Carriage return
                        value = '\r';
                        return true;
                    case 'n': // Newline
                        value = '\n';
                        return true;
                    case 'f': //Formfeed
                        value = '\f';
                        return true;
                    case 'b': // Backspace
                        value = '\b';
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Copies length minus one chars because the last counted char of the segment is the
            /// backslash that ended it; the read position is restored afterwards.
            /// </summary>
            private void CopyFromSource(long start, int length) {
                var saved = GetPosition();
                Seek(start);
                source.AppendTo(buffer, length - 1);
                Seek(saved);
            }

            /// <summary>
            /// Reads the four hex digits with ReadString, not Next, so the column does not advance
            /// for them. For a string source, CanRead(4) turns an escape cut short by the end of
            /// the text into the unterminated-string error; a non-hex digit makes Convert throw
            /// FormatException, which Parse wraps.
            /// </summary>
            private char ReadUnicodeEscape() {
                if (IsEnd() || !source.CanRead(4))
                    ThrowUnexpectedEnd(UnterminatedStringMessage);

                return (char)Convert.ToInt32(source.ReadString(4), 16);
            }

            /// <summary>
            /// Eats char at current read position. 
            /// It is the responsibility of the caller to determine
            /// if the end of the supplied text has been reached
            /// prior to calling this method.
            /// </summary>
            /// <returns>char at current position.</returns>
            private char Next() {
                var value = source.Read();

                if (rawMode) {
                    column++;
                    return value;
                }

                // CR followed by LF counts as one line break, taken at the LF; a lone CR,
                // including one at the very end, counts by itself. Any other char moves one
                // column.
                if (value == '\n' || value == '\r' && (IsEnd() || Peek() != '\n')) {
                    line++;
                    column = 1;
                }
                else
                    column++;

                return value;
            }

            /// <summary>
            /// Gets the char at current read position.
            /// It is the responsibility of the caller to determine
            /// if the end of the supplied text has been reached
            /// prior to calling this method.
            /// </summary>
            private char Peek() => source.Peek();

            private bool IsEnd() => source.IsEnd();

            private void SkipWhitespace() {
                while (!IsEnd() && IsWhitespace())
                    Next();
            }

            /// <summary>
            /// Only these four JSON whitespace chars count; other Unicode spaces are treated as
            /// content.
            /// </summary>
            private bool IsWhitespace() {
                return Peek() == '\r' /*CR*/ || Peek() == '\n' /*LF*/ || Peek() == ' ' /*Space*/ ||
                       Peek() == '\t' /*Tab*/;
            }

            /// <summary>
            /// Skips whitespace and checks the next char without consuming it, leaving the caller
            /// to take it with Next; ExpectEither and ExpectAny do the same with two or three
            /// allowed chars.
            /// </summary>
            private void Expect(char expected, string message = @"") {
                SkipWhitespace();

                if (IsEnd())
                    ThrowUnexpectedEnd(message);

                var found = Peek();

                if (found != expected)
                    throw new JsonException(
                        Invariant.Format(InvalidDocumentFormat, Invariant.Format(ExpectedCharFormat, expected, found, message),
                            line, column));
            }

            private void ExpectEither(char first, char second, string message = @"") {
                SkipWhitespace();

                if (IsEnd())
                    ThrowUnexpectedEnd(message);

                var found = Peek();

                if (found != first && found != second) 
                    throw new JsonException(
                        Invariant.Format(InvalidDocumentFormat, Invariant.Format(ExpectedTwoCharsFormat, first, second, found, message),
                            line, column));
            }

            private void ExpectAny(char first, char second, char third, string message = @"") {
                SkipWhitespace();

                if (IsEnd())
                    ThrowUnexpectedEnd(message);

                var found = Peek();

                if (found != first && found != second && found != third)
                    throw new JsonException(
                        Invariant.Format(InvalidDocumentFormat, Invariant.Format(ExpectedThreeCharsFormat, first, second, third, found, message),
                            line, column));
            }

            private void Seek(long position) => source.Seek(position);

            private long GetPosition() => source.GetPosition();

            /// <summary>
            /// True only for "0", "-0" and "+0"; ParseNumber uses it to return plain 0 for a signed
            /// zero.
            /// </summary>
            private bool IsZero() =>
                (buffer.Length == 1 && buffer[0] == '0') ||
                (buffer.Length == 2 && buffer[1] == '0' && (buffer[0] == '-' || buffer[0] == '+'));

            /// <summary>
            /// Always throws, but as a void method it gives the compiler no sign of that, so
            /// callers have code after it that never runs.
            /// </summary>
            private void ThrowUnexpectedEnd(string message = @"") => throw new JsonException(
                Invariant.Format(InvalidDocumentFormat, Invariant.Format(UnexpectedEndFormat, message), line, column));

            /// <summary>
            /// An integer part of more than one digit that starts with '0' fails, so "00", "05" and
            /// "-05" are rejected. A leading '-' is passed over first.
            /// </summary>
            private void CheckLeadingZeroes(int startColumn) {
                var first = buffer.Length > 0 && buffer[0] == '-' ? 1 : 0;
                if (buffer.Length - first > 1 && buffer[first] == '0')
                    throw new JsonException(
                        Invariant.Format(InvalidDocumentFormat, Invariant.Format(LeadingZeroesFormat, buffer.ToString()),
                            line, startColumn));
            }
        }
    }
}
