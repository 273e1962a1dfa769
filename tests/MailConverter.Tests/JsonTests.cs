using System.IO.Compression;
using System.Text;
using MailConverter;
using qbmws;
using Xunit;

namespace MailConverter.Tests;

public class JsonTests
{
	[Fact]
	public void UtcDateTimeRoundTrips()
	{
		var utc = new DateTime(2025, 1, 2, 3, 4, 5, DateTimeKind.Utc);
		JToken token = utc;
		DateTime? back = (DateTime?)token;
		Assert.Equal(DateTimeKind.Utc, back.Value.Kind);
		Assert.Equal(utc, back.Value);
	}

	[Fact]
	public void UnicodeEscapeIsReadFromAStreamThatCannotSeek()
	{
		var packed = new MemoryStream();
		using (var zip = new GZipStream(packed, CompressionMode.Compress, true))
			zip.Write(Encoding.UTF8.GetBytes("{\"a\":\"x\\u0041y\"}"));
		packed.Position = 0;
		using var input = new GZipStream(packed, CompressionMode.Decompress);
		Assert.Equal("xAy", (string)JsonParser.Read(input)["a"]);
	}
}
