/*
 * Tests the RTF support used for .msg bodies. It covers CompressedRtf decompression with its
 * header and CRC checks, recovery of HTML stored inside RTF, and conversion of ordinary RTF to
 * HTML. A full to-mime run must give each converted message an HTML part. Html wraps a literal RTF
 * string in the uncompressed header, so the converters can be tested without compressed samples.
 */
using System.Text;
using Rebex.Mail;
using Rebex.Mime;
using qbmws;
using Xunit;

namespace MailConverter.Tests;

public class RtfTests
{
	/// <summary>Stores the RTF in the uncompressed (MELA) form and converts it through the entry point the .msg reader uses.</summary>
	private static string Html(string rtf)
	{
		var raw = Encoding.ASCII.GetBytes(rtf);
		// The size field at 0 counts everything after itself: the raw length plus the 12 remaining
		// header bytes. The raw size goes at 4, the magic at 8, and bytes 12 to 15 stay unset. A
		// 100-byte RTF gives a 116-byte array whose first field is 112.
		var data = new byte[16 + raw.Length];
		BitConverter.GetBytes(raw.Length + 12).CopyTo(data, 0);
		BitConverter.GetBytes(raw.Length).CopyTo(data, 4);
		Encoding.ASCII.GetBytes("MELA").CopyTo(data, 8);
		raw.CopyTo(data, 16);
		return CompressedRtf.ToHtml(data);
	}

	/// <summary>
	/// Searches depth first for the first text/html part and decodes it with the charset that part
	/// declares. It returns null when there is none.
	/// </summary>
	private static string HtmlOf(MimeEntity entity)
	{
		if (entity.ContentType.MediaType == "text/html")
			return Encoding.GetEncoding(entity.ContentType.CharSet).GetString(((MemoryStream)entity.GetContentStream()).ToArray());
		return entity.Parts.Select(HtmlOf).FirstOrDefault(h => h != null);
	}

	[Fact]
	public void ToMimeGivesRtfBodiesAnHtmlBody()
	{
		var dir = TestFiles.NewDir();
		foreach (var name in new[] { "HtmlSampleEmail.msg", "RtfSampleEmail.msg", "RtfWithShortRussianString.msg" })
			File.Copy(TestFiles.Sample(name), Path.Combine(dir, name));
		// Each .msg is written beside its source as an .eml with the same base name.
		Assert.Equal(0, TestFiles.Run(dir, "to-mime", "*.msg", ".").Code);

		var message = new MailMessage();
		message.Load(Path.Combine(dir, "HtmlSampleEmail.eml"));
		var html = HtmlOf(message.Mime);
		Assert.Contains("<html", html);
		Assert.Contains("BOOK ONE: 1805", html);
		// No \htmltag words in the result shows that the HTML was taken out of the RTF, not
		// rendered from it.
		Assert.DoesNotContain("\\htmltag", html);

		message.Load(Path.Combine(dir, "RtfSampleEmail.eml"));
		html = HtmlOf(message.Mime);
		Assert.Contains("font-family:Courier New", html);
		Assert.Contains("CHAPTER I", html);

		message.Load(Path.Combine(dir, "RtfWithShortRussianString.eml"));
		Assert.Contains("Имя пользователя", HtmlOf(message.Mime));
	}

	[Fact]
	public void LzfuDecompressesAndItsCrcIsChecked()
	{
		var data = File.ReadAllBytes(TestFiles.Sample("LZFu.bin"));
		Assert.Equal(File.ReadAllBytes(TestFiles.Sample("LZFu.rtf")), CompressedRtf.Decompress(data));

		// The byte is restored right after, so the next check sees only the damaged CRC at offset
		// 12.
		data[40] ^= 1; // a damaged byte of the compressed data
		Assert.Throws<InvalidDataException>(() => CompressedRtf.Decompress(data));
		data[40] ^= 1;
		data[12] ^= 1; // a damaged CRC
		Assert.Throws<InvalidDataException>(() => CompressedRtf.Decompress(data));
		data[8] ^= 1; // neither LZFu nor MELA
		Assert.Throws<InvalidDataException>(() => CompressedRtf.Decompress(data));
	}

	[Fact]
	public void EncapsulatedHtmlIsGivenBack()
	{
		string html = Html(@"{\rtf1\ansi\ansicpg1251\fromhtml1 \deff0{\fonttbl{\f0\fswiss\fcharset204 Arial;}}" +
			@"{\*\htmltag19 <html>}{\*\htmltag2 \par }{\*\htmltag34 <body>}\htmlrtf {\b RTF only\par}\htmlrtf0 " +
			@"\'cf\'f0\'e8\'e2\'e5\'f2 {\*\htmltag84 &amp;}\htmlrtf &\htmlrtf0  x{\htmlrtf hidden}\par " +
			@"{\*\htmltag148 <b>}\htmlrtf {\b\htmlrtf0 bold\htmlrtf }\htmlrtf0 {\*\htmltag156 </b>}" +
			@"{\*\htmltag241 <!--a\par b\{\}-->}{\*\mhtmltag1 x}{\*\htmltag64}\htmlrtf\par\htmlrtf0 {\*\htmltag27 </body></html>}}");
		// Text between \htmlrtf and \htmlrtf0 is dropped and tag contents are kept. A \par inside
		// a tag becomes CRLF, escaped braces become literal, \mhtmltag is skipped, and \'xx bytes
		// are read through code page 1251.
		Assert.Equal("<html>\r\n<body>Привет &amp; x\r\n<b>bold</b><!--a\r\nb{}--></body></html>", html);
		// Decode takes the entity text without & and ; and returns a code point above U+FFFF as a
		// surrogate pair.
		Assert.Equal("\U0001F600", HtmlEntities.Decode("#128512"));
	}

	[Fact]
	public void RtfBecomesHtmlThroughTheTree()
	{
		string html = Html(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\froman Times New Roman;}{\f1\fswiss\fcharset204 Arial;}}" +
			@"{\colortbl;\red255\green0\blue0;}{\stylesheet{\s1 Heading;}}{\*\generator Writer;}" + "\r\n" +
			@"\pard\qc\sa120 Ti{\b0 tl}e {\b bold \i both} plain\par" + "\r\n" +
			@"\pard\trowd\clvertalc\clbrdrt\brdrs\brdrw20 \cellx1440\cellx2880\pard\intbl A1\cell B1\cell\row" +
			@"\trowd\cellx1440\cellx2880\pard\intbl A2\cell\cell\trowd\cellx1440\cellx2880\row" + "\r\n" +
			@"\pard after {\f1\fs32\cf1 \'cf\'f0\'e8 \u1055?x\uc0\u8212 y}\par\par}");
		Assert.Equal("<html><body>" +
			"<div style=\"text-align:center;margin-top:0pt;margin-bottom:6pt;\">Title <span style=\"font-weight:bold;\">bold </span>" +
			"<span style=\"font-weight:bold;font-style:italic;\">both</span> plain</div>" +
			"<table style=\"border-style:none; border-spacing:0pt; border-collapse:collapse;\">" +
			"<tr><td style=\"border-style:solid; padding: 1pt; border-color:black; border-width:1pt;border-width:1pt;width:72pt;\" valign=\"middle\"><div>A1</div></td>" +
			"<td style=\"border-style:solid; padding: 1pt; border-color:black; border-width:1pt;width:72pt;\"><div>B1</div></td></tr>" +
			"<tr><td style=\"border-style:solid; padding: 1pt; border-color:black; border-width:1pt;width:72pt;\"><div>A2</div></td>" +
			"<td style=\"border-style:solid; padding: 1pt; border-color:black; border-width:1pt;width:72pt;\"><div>&nbsp;</div></td></tr></table>" +
			"<div>after <span style=\"font-family:Arial,sans-serif;font-size:16pt;color:#FF0000;\">При Пx—y</span></div><div>&nbsp;</div></body></html>", html);
	}
}
