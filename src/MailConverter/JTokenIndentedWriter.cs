/*
 * Writes a token tree as indented JSON by visiting each token and sending output to the
 * JTextWriter held in the context. IndentLevel in the context is the current depth. Each container
 * raises it before its children and lowers it before its closing bracket, so that bracket lines up
 * with the line that opened it. Properties and array items get an indent, but nothing indents an
 * opening bracket, so a nested container starts on the line of its property name or array slot.
 */
using System;
using qbmws;

namespace MailConverter
{
    internal class JTokenIndentedWriter : JTokenVisitor<JsonWriterContext>
    {
        public override void VisitObject(JObject value, JsonWriterContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            
            var b = context.Writer;
            b.WriteStartObject();

            // An empty object is written as {} on one line with no inner newline.
            var count = value.Count;
            if (count == 0)
            {
                b.WriteEndObject();
            }
            else
            {
                b.WriteLine();
                context.IndentLevel++;

                int index = 0;
                // Children get no indent here because VisitProperty writes its own. The separator
                // goes only between children: two properties at level 0 give "{", a newline, both
                // properties at level 1 parted by a separator and newline, then a newline and "}".
                foreach (var t in value)
                {
                    t.Accept(this, context);
                    index++;

                    if (index != count)
                    {
                        b.WritePropertySeparator();
                        b.WriteLine();
                    }
                }

                context.IndentLevel--;
                b.WriteLine();
                WriteIndent(context);
                b.WriteEndObject();
            }
        }

        public override void VisitArray(JArray value, JsonWriterContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            var b = context.Writer;
            b.WriteStartArray();

            if (value.IsEmpty)
            {
                b.WriteEndArray();
            }
            else
            {
                b.WriteLine();
                context.IndentLevel++;

                for (int i = 0; i < value.Count; i++)
                {
                    var t = value[i];

                    // Array items need the indent here, since values and nested containers do not
                    // write their own.
                    WriteIndent(context);
                    t.Accept(this, context);

                    if (i != value.Count - 1)
                    {
                        b.WriteItemSeparator();
                        b.WriteLine();
                    }
                }

                context.IndentLevel--;
                b.WriteLine();
                WriteIndent(context);
                b.WriteEndArray();
            }
        }

        public override void VisitProperty(JProperty value, JsonWriterContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            var b = context.Writer;
            WriteIndent(context);
            // The name passes through EscapeJson first, so quotes and control characters in it are
            // escaped.
            b.WritePropertyName(value.Name.EscapeJson());
            if (context.Settings.SpaceAfterColon)
            {
                b.Write(' ');
            }
            b.BeginPropertyValue();
            value.Value.Accept(this, context);
        }

        public override void VisitValue(JValue value, JsonWriterContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            
            var b = context.Writer;
            switch (value.ValueType)
            {
                case JValueType.Boolean:
                    // This goes through the bool? cast, so stored text such as "True" is written
                    // as lower-case true, and text that is not a boolean throws FormatException
                    // here.
                    b.WriteValue(((bool?)value).Value ? "true" : "false", JValueType.Boolean);
                    break;

                case JValueType.String:
                    b.WriteString(value.Value);
                    break;

                case JValueType.Null:
                    b.WriteNull();
                    break;

                case JValueType.Number:
                    b.WriteValue(value.Value, JValueType.Number);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void WriteIndent(JsonWriterContext context)
        {
            var p = context.Writer;
            var settings = context.Settings;
            // The indent width is IndentLevel times IndentSize characters of IndentChar. Level 2 with IndentSize
            // 4 gives 8 characters.
            p.Write(new string(settings.IndentChar, context.IndentLevel * settings.IndentSize));
        }
    }
}
