using System.Text;
using Rebex.Mime;
using Rebex.Mime.Headers;
using qbmws;
using Xunit;

namespace MailConverter.Tests;

public class MimeTests
{
	private static MimeMessage Parse(string text)
	{
		var message = new MimeMessage();
		message.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)), false, 1024);
		return message;
	}

	private static string Write(MimeMessage message)
	{
		var output = new MemoryStream();
		message.Save(output);
		return Encoding.UTF8.GetString(output.ToArray());
	}

	private static string Content(MimeEntity entity)
	{
		using var stream = entity.GetContentStream();
		return Encoding.UTF8.GetString(((MemoryStream)stream).ToArray());
	}

	[Fact]
	public void FoldedAndEncodedHeadersAreJoinedAndDecoded()
	{
		var m = Parse("Subject: one\r\n two\r\nFrom: =?utf-8?Q?=E3=82=B7=E3?=\r\n =?utf-8?Q?=82=B9?= <a@b.c>\r\n"
			+ "To: x@y.z (Mr X), \"Quoted, Name\" <q@y.z>; group: g@y.z;\r\nComments: =?iso-8859-1?Q?M=FCller?= =?iso-8859-1?B?IQ==?=\r\n\r\nbody");
		Assert.Equal("one two", m.GetHeader("Subject").ToString());
		Assert.Equal("シス <a@b.c>", m.GetHeader("From").ToString());
		var to = ((MailAddressCollection)m.GetHeader("To")).Select(a => a.DisplayName + "|" + a.Address);
		Assert.Equal(new[] { "Mr X|x@y.z", "Quoted, Name|q@y.z", "|g@y.z" }, to);
		Assert.Equal("Müller!", m.GetHeader("Comments").ToString());

		var reader = new MimeParser("John Doe <j@d.e>");
		Assert.Equal("John Doe", Phrase.Parse(reader).ToString());
		Assert.Equal('<', reader.CurrentChar);
	}

	[Fact]
	public void HeadersAreWrittenFoldedAndEncoded()
	{
		var m = Parse("Subject: Grüße aus Köln\r\nTo: \"Müller, Peter\" <p@m.de>\r\nX-Long: " + string.Join(" ", Enumerable.Repeat("word", 15)) + "\r\n " + string.Join(" ", Enumerable.Repeat("word", 15)) + "\r\n\r\nbody");
		string text = Write(m);
		Assert.Contains("Subject: =?utf-8?", text);
		Assert.DoesNotContain("ü", text);
		Assert.Contains("word\r\n\tword", text);
		var again = Parse(text);
		Assert.Equal("Grüße aus Köln", again.GetHeader("Subject").ToString());
		Assert.Equal("Müller, Peter", ((MailAddressCollection)again.GetHeader("To")).Single().DisplayName);
		Assert.Equal(m.GetHeader("X-Long").ToString().Replace("\t", " "), again.GetHeader("X-Long").ToString().Replace("\t", " "));

		Assert.Contains("filename=\"Отчёт.pdf\"", Write(Parse("Content-Disposition: attachment; filename=\"Отчёт.pdf\"\r\n\r\nbody")));
		Assert.DoesNotContain("\r\n\t\r\n", Write(Parse("Subject: Q3" + string.Concat(Enumerable.Repeat("の売上報告", 6)) + "\r\n\r\nbody")));

		var folded = new MemoryStream();
		var writer = new JoinableStringWriter(folded, Encoding.UTF8, default);
		writer.Write(new string('a', 93));
		writer.WriteJoinable(' ', '\t');
		writer.Write('b');
		Assert.Equal(new string('a', 93) + "\r\n\tb", Encoding.ASCII.GetString(folded.ToArray()));
	}

	[Fact]
	public void NestedMultipartsKeepTheirPartsAndBodies()
	{
		const string text = "Content-Type: multipart/mixed; boundary=outer\r\n\r\npreamble\r\n--outer\r\n"
			+ "Content-Type: multipart/alternative; boundary=\"inner\"\r\n\r\n--inner\r\nContent-Type: text/plain\r\n\r\nplain\r\n"
			+ "--inner\r\nContent-Type: text/html\r\n\r\n<b>html</b>\r\n--inner--\r\n"
			+ "--outer\r\nContent-Type: application/octet-stream; name=\"a.bin\"\r\nContent-Transfer-Encoding: base64\r\n\r\nQUJD\r\nREVG\r\n"
			+ "--outer\r\nContent-Type: message/rfc822\r\n\r\nSubject: inner\r\n\r\nhello\r\n--outer--\r\nepilogue\r\n";
		var m = Parse(text);
		Assert.Equal(3, m.Parts.Count);
		var alt = m.Parts[0];
		Assert.Equal(new[] { "plain", "<b>html</b>" }, alt.Parts.Select(Content));
		Assert.Equal("ABCDEF", Content(m.Parts[1]));
		Assert.Equal("a.bin", m.Parts[1].ContentType.Parameters["name"]);
		Assert.Equal("inner", m.Parts[2].ContentMessage.GetHeader("Subject").ToString());

		var again = Parse(Write(m));
		Assert.Equal(new[] { "plain", "<b>html</b>" }, again.Parts[0].Parts.Select(Content));
		Assert.Equal("ABCDEF", Content(again.Parts[1]));
		Assert.Equal("hello", Content(again.Parts[2].ContentMessage));
	}

	[Fact]
	public void TransferEncodingsAndCharsetsDecode()
	{
		Assert.Equal("a=b\r\nsoft line\u00e9", Encoding.Latin1.GetString(MimeEntity.DecodeQuotedPrintable(Encoding.ASCII.GetBytes("a=3Db\r\nsoft =\r\nline=E9"))));
		Assert.Equal("=ZZ", Encoding.ASCII.GetString(MimeEntity.DecodeQuotedPrintable(Encoding.ASCII.GetBytes("=ZZ"))));
		Assert.Equal("Hello", Encoding.ASCII.GetString(MimeEntity.DecodeBase64(Encoding.ASCII.GetBytes("SGVs\r\n bG8=\r\n"))));

		var latin = new MimeMessage();
		latin.Load(new MemoryStream(Encoding.Latin1.GetBytes("Subject: caf\u00e9\r\nContent-Type: text/plain; charset*=utf-8''%C3%A9t%C3%A9\r\n\r\nx")), false, 1024);
		Assert.Equal("caf\u00e9", latin.GetHeader("Subject").ToString());
		Assert.Equal("été", latin.ContentType.CharSet);
	}

	[Fact]
	public void MalformedInputIsRejected()
	{
		Assert.Throws<MimeException>(() => Parse(""));
		var msg = Assert.Throws<MimeException>(() => Parse("\u00d0\u00cf\u0011\u00e0\u00a1\u00b1\u001a\u00e1"));
		Assert.Equal(MimeExceptionStatus.MessageParserError, msg.Status);
		Assert.Throws<MimeException>(() => Parse("Subject: unterminated header"));
	}
}
