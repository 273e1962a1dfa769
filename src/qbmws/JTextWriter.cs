namespace qbmws {
using System;
using System.Globalization;
using System.IO;
using System.Text;
using MailConverter;

/// <summary>
/// Special TextWriter for writing JSON objects.
/// </summary>
internal class JTextWriter : TextWriter {

    /// <summary>
    /// Null after DetachWriter or Dispose; any member that forwards to it then throws
    /// NullReferenceException.
    /// </summary>
    private TextWriter innerWriter;
    private bool disposed;

    public JTextWriter(TextWriter innerTextWriter) {
        disposed = false;
        AttachWriter(innerTextWriter);
    }

    /// <summary>
    /// When overriden in derived class returns the <see cref="TextWriter"/>
    /// in which the output is written.
    /// </summary>
    public override Encoding Encoding {
        get { return innerWriter.Encoding; }
    }

    /// <summary>
    /// Writes a new line to <see cref="TextWriter"/>. This is called by all JSON visitor handler methods. 
    /// Overriden method decide whether to call standard Writeln, Writeln with indentation or smth.
    /// </summary>
    public virtual void WriteLineBreak() { }

    /// <summary>
    /// Writes the literal string to <see cref="TextWriter"/> (!indented).
    /// </summary>
    public virtual void WriteIndent() { }

	/// <summary>
	/// Writes the '{' to internal JSON formatted TextWriter.    
	/// </summary>
    public virtual void WriteStartObject() => Write('{');

    /// <summary>
    /// Writes the '}' to internal JSON formatted TextWriter.    
    /// </summary>
    public virtual void WriteEndObject() => Write('}');

    /// <summary>
    /// Writes the ',' to internal JSON formatted TextWriter.    
    /// </summary>
    public virtual void WritePropertySeparator() => Write(',');

    /// <summary>
    /// Writes the '[' to internal JSON formatted TextWriter.    
    /// </summary>
    public virtual void WriteStartArray() => Write('[');

    /// <summary>
    /// Writes the ',' to internal JSON formatted TextWriter. 
    /// </summary>
    public virtual void WriteItemSeparator() => Write(',');

    /// <summary>
    /// Writes the ']' to internal JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteEndArray() => Write(']');

    /// <summary>
    /// Writes a JSON property name to internal JSON formatted TextWriter.
    /// </summary>
    public virtual void WritePropertyName(string name) {
        // The name is written as it stands, with no escaping; callers must pass a name that is
        // already escaped.
        Write(Invariant.Format(@"""{0}"":", name));
    }

    public virtual void BeginPropertyValue() { }

    public virtual void WriteValue(string value, JValueType kind) {
        // Only string-kind values are quoted; numbers, booleans and null are written bare.
        if (kind == JValueType.String)
            Write('"');

        Write(value);

        if (kind == JValueType.String)
            Write('"');
    }

    /// <summary>
    /// Writes the byte to JSON formatted TextWriter.    
    /// </summary>
    public virtual void WriteByte(byte value) {
        // Every numeric overload formats through the same provider, so decimal marks do not follow
        // the current culture.
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }
    /// <summary>
    /// Writes the sbyte to JSON formatted TextWriter.    
    /// </summary>
    public virtual void WriteSByte(sbyte value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }
    /// <summary>
    /// Writes the short to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteInt16(short value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }
    /// <summary>
    /// Writes the ushort to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteUInt16(ushort value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }

    /// <summary>
    /// Writes the int to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteInt32(int value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }
    /// <summary>
    /// Writes the uint to JSON formatted TextWriter.    
    /// </summary>
    public virtual void WriteUInt32(uint value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }

    /// <summary>
    /// Writes the long to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteInt64(long value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }
    /// <summary>
    /// Writes the ulong to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteUInt64(ulong value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }

    /// <summary>
    /// Writes the float to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteSingle(float value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }

    /// <summary>
    /// Writes the double to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteDouble(double value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }
    /// <summary>
    /// Writes the decimal to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteDecimal(decimal value) {
        var text = Convert.ToString(value, CultureInfo.InvariantCulture);
        WriteValue(text, JValueType.Number);
    }

    /// <summary>
    /// Writes the string to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteString(string value) {
        if (value == null)
            throw new ArgumentNullException("value");

        // Escaped here; WriteRawString writes its value without escaping.
        var text = value.EscapeJson();
        WriteValue(text, JValueType.String);
    }

    /// <summary>
    /// Writes the $json$ to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteRawString(string value) {
        if (value == null)
            throw new ArgumentNullException("value");

        WriteValue(value, JValueType.String);
    }

    /// <summary>
    /// Writes the bool to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteBoolean(bool value) {
        var text = value ? "true" : "false";
        WriteValue(text, JValueType.Boolean);
    }

    /// <summary>
    /// Writes the DateTime to JSON formatted TextWriter.    
    /// </summary>
    public virtual void WriteDateTime(DateTime value, string format = "O") {
        // Converted to UTC first, so the round-trip "O" format ends in 'Z'.
        DateTime universal = value.ToUniversalTime();
        var text = universal.ToString(format);
        WriteValue(text, JValueType.String);
    }

    /// <summary>
    /// Writes the enumerable bytes to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteBytes(byte[] data) {
        if (data == null)
            throw new ArgumentNullException("data");

        var text = Convert.ToBase64String(data);
        WriteValue(text, JValueType.String);
    }

    /// <summary>
    /// Writes the guid to JSON formatted TextWriter.
    /// </summary>
    public virtual void WriteGuid(Guid value, string format = "D") {
        var text = value.ToString(format);
        WriteValue(text, JValueType.String);
    }

    /// <summary>
    /// Writes the $json$ to JSON formatted TextWriter.
    /// </summary>
	public virtual void WriteNull() {
		WriteValue("null", JValueType.Null);
	}

    // ReplaceWriter and DetachWriter methods enable dynamic change of inner TextWriter;
    // they are not originally part of BCL TextWriter.

    /// <summary>
    /// Detaches actual inner <see cref="TextWriter"/>.
    /// </summary>
	public TextWriter DetachWriter() {
		// The writer is detached without being disposed, so a later Dispose leaves it open.
		var detached = innerWriter;
		innerWriter = null;
		return detached;
	}

    /// <exception cref="System.ObjectDisposedException">Object has been disposed.</exception>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="innerTextWriter"/> is <c>null</c>.
    /// </exception>
	public void AttachWriter(TextWriter innerTextWriter) {
		if (disposed) throw new ObjectDisposedException("JTextWriter");
		if (innerTextWriter == null) throw new ArgumentNullException("innerTextWriter");

		innerWriter = innerTextWriter;
	}

    /// <exception cref="System.ObjectDisposedException">Object has been disposed.</exception>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="innerTextWriter"/> is <c>null</c>.
    /// </exception>
    /// <returns>Detached inner <see cref="TextWriter"/>.</returns>
	public TextWriter ReplaceWriter(TextWriter innerTextWriter) {
		if (disposed) throw new ObjectDisposedException("JTextWriter");

		// The new writer is null-checked only after the old one is detached, so a null argument
		// leaves this writer with no inner writer.
		var detached = DetachWriter();
		AttachWriter(innerTextWriter);
		return detached;
	}

	/// <summary>
	/// Releases the unmanaged resources used by the 
    /// <see cref="TextWriter">TextWriter</see> and optionally ends the writing 
    /// and releases the managed resources.
    /// </summary>
	public override void Close() => Dispose(true);

	/// <summary>
	/// When overriden in derived class clears all buffers for this <see cref="TextWriter"/> 
	/// and causes any buffered data to be written to the underlying device.
	/// </summary>
	public override void Flush() => innerWriter.Flush();

	/// <summary>
	/// When overriden in derived class returns provider of culture-specific
	/// formatting information.
	/// </summary>
	public override IFormatProvider FormatProvider {
		get { return innerWriter.FormatProvider; }
	}

	/// <summary>
    /// When overriden in derived class gets or sets the line terminator string 
    /// used by the current <see cref="TextWriter">TextWriter</see>.
	/// </summary>
	public override string NewLine {
		// Both get and set forward to the inner writer, which is why the serializer restores
		// NewLine on that writer after use.
		get { return innerWriter.NewLine; }
		set { innerWriter.NewLine = value; }
	}

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(bool value) => innerWriter.Write(value);


	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(char value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(char[] buffer, int index, int count) => innerWriter.Write(buffer, index, count);

	/// <summary>
    /// When overriden in derived class writes value to 
	/// underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(string format, params object[] arg) => innerWriter.Write(format, arg);

	/// <summary>
    /// When overriden in derived class writes value to 
	/// underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(char[] buffer) => innerWriter.Write(buffer);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="format"></param>
	/// <param name="arg0"></param>
	/// <param name="arg1"></param>
	public override void Write(string format, object arg0, object arg1) => innerWriter.Write(
format,
arg0,
arg1);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="format"></param>
	/// <param name="arg0"></param>
	public override void Write(string format, object arg0) => innerWriter.Write(format, arg0);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(object value) => innerWriter.Write(value);

	/// <summary>
    /// When overriden in derived class writes value to 
	/// underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
    public override void Write(string format, object arg0, object arg1,
object arg2) => innerWriter.Write(format, arg0, arg1, arg2);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(decimal value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(double value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(float value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(ulong value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(long value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(int value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(uint value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void Write(string value) => innerWriter.Write(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(string format, params object[] arg) => innerWriter.WriteLine(format, arg);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
    public override void WriteLine(string format, object arg0, object arg1,
object arg2) => innerWriter.WriteLine(format, arg0, arg1, arg2);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="format"></param>
	/// <param name="arg0"></param>
	/// <param name="arg1"></param>
	public override void WriteLine(string format, object arg0, object arg1) => innerWriter.WriteLine(
format,
arg0,
arg1);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="format"></param>
	/// <param name="arg0"></param>
	public override void WriteLine(string format, object arg0) => innerWriter.WriteLine(format, arg0);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(object value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(string value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(decimal value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(long value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(float value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(ulong value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(uint value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(int value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(bool value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(char[] buffer) => innerWriter.WriteLine(buffer);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(char value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	public override void WriteLine() => innerWriter.WriteLine();

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	/// <param name="value"></param>
	public override void WriteLine(double value) => innerWriter.WriteLine(value);

	/// <summary>
	/// Writes value to underlying <see cref="TextWriter"/>.
	/// </summary>
	public override void WriteLine(char[] buffer, int index, int count) => innerWriter.WriteLine(buffer, index, count);

	/// <summary>
	/// Releases all resources used by internal <see cref="TextWriter"/>.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (disposing) {
			// Note: the underlying TextWriter must be closed here.
			var detached = innerWriter;
			// The reference is cleared before disposing, so a repeated Dispose finds null and does
			// not dispose the inner writer twice.
			innerWriter = null;

			if (detached != null)
				detached.Dispose();

			disposed = true;
		}

		base.Dispose(disposing);
	}
}
}
