using System;
using qbmws;

namespace MailConverter
{
    internal class JsonWriterContext
    {
        public JTextWriter Writer { get; private set; }
        public JsonFormattingSettings Settings { get; private set; }
        public int IndentLevel { get; set; }

        public JsonWriterContext(JTextWriter jsonWriter, JsonFormattingSettings settings = null)
        {
            if (jsonWriter == null)
                throw new ArgumentNullException("jsonWriter");

            // JsonFormattingSettings.Default is passed when no settings are given, because Reset keeps the current
            // Settings, which are still unset at this point.
            Reset(jsonWriter, settings ?? JsonFormattingSettings.Default);
        }

        public void Reset(JTextWriter jsonWriter, JsonFormattingSettings settings = null)
        {
            if (jsonWriter == null)
                throw new ArgumentNullException("jsonWriter");

            Writer = jsonWriter;
            // A null argument keeps the previous settings. The indent always restarts at 0, so a
            // reused context begins at column zero.
            Settings = settings ?? Settings;
            IndentLevel = 0;
        }
    }
}
