/*
 * Drives the converter as a separate process through TestFiles.Run and checks its exit code and
 * console output: 0 after a clean conversion, 2 when a file in the batch fails, and 1 when the
 * arguments are rejected before any conversion starts. The round-trip test parses both the source
 * and the result again and compares their headers and leaf parts.
 */
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;
using Xunit;

namespace MailConverter.Tests;

public class ProgramTests
{
	/// <summary>
	/// Both files are parsed the same way through MailMessage, so the comparison happens on the
	/// MIME tree rather than on the raw bytes.
	/// </summary>
	private static MimeMessage Load(string path)
	{
		var message = new MailMessage();
		message.Load(path);
		return message.Mime;
	}

	[Fact]
	public void ToMimeWritesTheSameMessage()
	{
		var outDir = TestFiles.NewDir();
		var source = TestFiles.Sample("TestWithAttachmentsAndInlines.eml");
		var (code, output) = TestFiles.Run(outDir, "to-mime", source, outDir);

		var target = Path.Combine(outDir, "TestWithAttachmentsAndInlines.eml");
		Assert.Equal(0, code);
		Assert.Equal($"  {source} -> {target} ... done.", output.Trim('\r', '\n'));
		MimeMessage before = Load(source), after = Load(target);
		foreach (var name in new[] { "Subject", "From", "To", "CC", "Date", "Message-ID" })
			Assert.Equal(before.GetHeader(name).ToString(), after.GetHeader(name).ToString());
		Assert.Equal("Müller Peter <Peter.Mueller@domain.ch>", after.GetHeader("From").ToString());
		Assert.Equal(Leaves(before), Leaves(after));
	}

	/// <summary>
	/// Walks the tree depth first and records each leaf as its content type, decoded content length
	/// and Content-ID. The two lists match only if the parts keep their order, their size and their
	/// inline ids.
	/// </summary>
	private static List<string> Leaves(MimeEntity entity)
	{
		var list = new List<string>();
		if (entity.Parts.Count == 0)
		{
			using var content = entity.GetContentStream();
			list.Add(entity.ContentType + " " + content.Length + " " + entity.GetHeader("Content-ID"));
		}
		foreach (var part in entity.Parts)
			list.AddRange(Leaves(part));
		return list;
	}

	[Fact]
	public void BatchStopsAtAFailureUnlessIgnored()
	{
		var dir = TestFiles.NewDir();
		var outDir = Path.Combine(dir, "out");
		Directory.CreateDirectory(outDir);
		// An empty file has no headers and no body, so it gives the parse failure while b.eml
		// still converts.
		File.WriteAllText(Path.Combine(dir, "a.eml"), "");
		File.Copy(TestFiles.Sample("EmailWithMultilineSubject.eml"), Path.Combine(dir, "b.eml"));

		var (code, output) = TestFiles.Run(dir, "to-mime", "*.eml", "out");
		Assert.Equal(2, code);
		// the batch ends with the failure, whichever file comes first
		Assert.EndsWith("Conversion failed:\nUnable to parse mail message, no headers and no body found.", output.Replace("\r", "").TrimEnd());

		(code, output) = TestFiles.Run(dir, "to-mime", "--ignore", Path.Combine(dir, "*.eml"), outDir);
		// With --ignore the batch carries on past the failure, yet the exit code is still 2.
		Assert.Equal(2, code);
		Assert.Contains("b.eml ... done.", output);
		Assert.Contains("Conversion failed:", output);
	}

	[Theory]
	[InlineData("Syntax:", "to-mime", "x")]
	[InlineData("Invalid format specified: to-pdf.", "to-pdf", "a", "b")]
	[InlineData("Unknown option: -x.", "to-mime", "-x", "a", "b")]
	[InlineData("Target directory 'nodir' does not exist.", "to-mime", "a.eml", "nodir")]
	[InlineData("Source directory 'nodir' does not exist.", "to-mime", "nodir/a.eml", ".")]
	[InlineData("No file matches", "to-mime", "*.none", ".")]
	public void ConversionDoesNotStartOnBadInput(string message, params string[] args)
	{
		var (code, output) = TestFiles.Run(TestFiles.NewDir(), args);
		Assert.Equal(1, code);
		Assert.Contains(message, output);
	}
}
