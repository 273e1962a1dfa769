using System;
using qbmws;

namespace MailConverter
{
    /// <summary>
    /// Writes tokens as indented JSON. A property writes its own indent, while the array loop
    /// indents each element, because bare values never indent themselves.
    /// </summary>
    internal class JTokenIndentedWriter : JTokenVisitor<JsonWriterContext>
    {
        public override void VisitObject(JObject value, JsonWriterContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            
            var b = context.Writer;
            b.WriteStartObject();

            var count = value.qdemm;
            // With no members, nothing is written between the opening and closing calls, and no
            // line break or indent.
            if (count == 0)
            {
                b.WriteEndObject();
            }
            else
            {
                b.WriteLine();
                context.IndentLevel++;

                int index = 0;
                foreach (var t in value)
                {
                    t.Accept(this, context);
                    index++;

                    // The separator goes only between members, never after the last one.
                    if (index != count)
                    {
                        b.WritePropertySeparator();
                        b.WriteLine();
                    }
                }

                // The level drops before the closing indent, so the closer lines up with the line
                // the container opened on.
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

            if (value.adcjx)
            {
                b.WriteEndArray();
            }
            else
            {
                b.WriteLine();
                context.IndentLevel++;

                for (int i = 0; i < value.tyuux; i++)
                {
                    var t = value[i];

                    WriteIndent(context);
                    t.Accept(this, context);

                    if (i != value.tyuux - 1)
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
            b.WritePropertyName(value.hchpt.EscapeJson());
            if (context.Settings.obowk)
            {
                b.Write(' ');
            }
            b.BeginPropertyValue();
            // The value is written with the same context, so nested containers indent one level
            // deeper.
            value.qeqqz.Accept(this, context);
        }

        public override void VisitValue(JValue value, JsonWriterContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            
            var b = context.Writer;
            switch (value.ValueType)
            {
                case JValueType.srhfp:
                    // The text is re-derived through the bool cast. A stored text that
                    // Convert.ToBoolean rejects throws here.
                    b.WriteValue(((bool?)value).Value ? "true" : "false", JValueType.srhfp);
                    break;

                case JValueType.naxiz:
                    b.WriteString(value.Value);
                    break;

                case JValueType.polza:
                    b.WriteNull();
                    break;

                case JValueType.pzjon:
                    b.WriteValue(value.Value, JValueType.pzjon);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void WriteIndent(JsonWriterContext context)
        {
            var p = context.Writer;
            var settings = context.Settings;
            // The indent width is IndentLevel times ovypo characters of dpzbd. Level 2 with ovypo
            // 4 gives 8 characters.
            p.Write(new string(settings.dpzbd, context.IndentLevel * settings.ovypo));
        }
    }
}
