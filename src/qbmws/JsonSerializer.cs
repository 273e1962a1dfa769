namespace qbmws {

using System;
using System.IO;
using MailConverter;

internal static class JsonSerializer {

    private const string SerializationFailedMessage =
        @"Serialization to JSON failed. See inner exception for details.";


    /// <summary>
    /// Serializes the specified <see cref="JToken"/>.
    /// </summary>
    /// <param name="jToken">The <see cref="JToken"/> to serialize.</param>
    /// <param name="jWriterVisitorContext">The JSON writer visitor context to serialize to.</param>
    /// <exception cref="System.ArgumentNullException">
    /// The <paramref name="jToken"/> is <c>null</c>.
    /// or 
    /// <paramref name="jWriterVisitorContext"/> is <c>null</c>.
    /// </exception>
    /// <exception cref="JsonException">
    /// An error occured during serialization of JSON document to JSON.
    /// </exception>
    public static void Serialize(JToken jToken, JsonWriterContext jWriterVisitorContext) {
        if (jToken == null)
            throw new ArgumentNullException("jToken");

        if (jWriterVisitorContext == null)
            throw new ArgumentNullException("jWriterVisitorContext");

        // The context's writer gets the newline from the settings for this call only.
        JTextWriter writer = jWriterVisitorContext.Writer;
        // Note: save NewLine to restore it if exception will occur.
        string savedNewLine = writer.NewLine;

        try {
            writer.NewLine = jWriterVisitorContext.Settings.NewLine;
            JTokenIndentedWriter visitor = new JTokenIndentedWriter();
            jToken.Accept(visitor, jWriterVisitorContext);
        }
        catch (Exception ex) {
            // Throw an Json exception to support documented contract of Json exceptions ("An error 
            // occured during serialization of JSON document to JSON.").
            throw new JsonException(SerializationFailedMessage, ex);
        }
        finally {
            // The caller's writer gets its newline back even when serialization fails.
            writer.NewLine = savedNewLine;
        }
    }

    /// <exception cref="System.ArgumentException">
    /// <paramref name="formattingSettings"/> is <c>null</c>.
    /// </exception>
    /// <exception cref="JsonException">
    /// An error occured during serialization of JSON document to JSON.
    /// </exception>
	public static void Serialize(JToken jToken, JsonFormattingSettings formattingSettings, TextWriter jsonTextWriter) {
		if (jToken == null) 
			throw new ArgumentNullException("jToken");
		
		if (formattingSettings == null)
			throw new ArgumentNullException("formattingSettings");

		if (jsonTextWriter == null)
			throw new ArgumentNullException("jsonTextWriter");

		// Note: will return null if jsonTextWriter is not of type JTextWriter.
		var writer = jsonTextWriter as JTextWriter;
		// A JTextWriter given by the caller is used directly and left open; it is owned by the
		// caller.
		var writerProvided = writer != null;

		try {
			if (writer == null)
				writer = new JTextWriter(jsonTextWriter);

			// Note: The using statement is not used here to ensure "formattingSettings" correctness.
			var context = new JsonWriterContext(writer, formattingSettings);
			Serialize(jToken, context);
		}
		finally {
			// A wrapper made here is detached before it is disposed, so disposing it does not
			// close the caller's writer.
			if (writerProvided == false && writer != null) {
				writer.DetachWriter();
				writer.Dispose();
			}
		}
	}

    /// <exception cref="System.ArgumentException">
    /// <paramref name="formattingSettings"/> is <c>null</c>.
    /// </exception>
    /// <exception cref="JsonException">
    /// An error occured during serialization of JSON document to JSON.
    /// </exception>
	public static void Serialize(JToken jToken, TextWriter jsonTextWriter) => Serialize(jToken, JsonFormattingSettings.Default, jsonTextWriter);

    /// <summary>
    /// Serializes to JSON text.
    /// </summary>
    /// <param name="jToken">Token to serialize</param>
    /// <param name="formattingSettings">The JSON formatting settings.</param>
    /// <exception cref="JsonException"></exception>
    /// <returns>Processed JSON token</returns>
	public static string ToJson(JToken jToken, JsonFormattingSettings formattingSettings) {
		// All output goes to a StringWriter; no stream is involved.
		var stringWriter = new StringWriter();
		Serialize(jToken, formattingSettings, stringWriter);
		return stringWriter.ToString();
	}

    /// <summary>
    /// Serializes to JSON text.
    /// </summary>
    /// <param name="jToken">Token to serialize.</param>
    /// <exception cref="JsonException"></exception>
    /// <returns>Serialized JSON token as string.</returns>
    /// <seealso cref="ToJson(JToken, JsonFormattingSettings)"/>
    /// <seealso cref="JsonFormattingSettings.Default"/>
    public static string ToJson(JToken jToken) => ToJson(jToken, JsonFormattingSettings.Default);
}
}
