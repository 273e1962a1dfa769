using System.Text;
using MailConverter;
using qbmws;
using Xunit;

namespace MailConverter.Tests;

public class JsonTests
{
	/// <summary>A stream that cannot seek and hands over three bytes a read, as a pipe may.</summary>
	private sealed class Trickle(byte[] data) : MemoryStream(data)
	{
		public override bool CanSeek => false;
		public override long Length => throw new NotSupportedException();
		public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 3));
		public override int Read(Span<byte> buffer) => base.Read(buffer[..Math.Min(buffer.Length, 3)]);
	}

	[Fact]
	public void ValuesRoundTripThroughTokens()
	{
		Assert.Equal(0.0000001m, (decimal?)(JToken)0.0000001);

		var utc = new DateTime(2025, 1, 2, 3, 4, 5, DateTimeKind.Utc);
		JToken token = utc;
		DateTime? back = (DateTime?)token;
		Assert.Equal(DateTimeKind.Utc, back.Value.Kind);
		Assert.Equal(utc, back.Value);
	}

	[Fact]
	public void UnicodeEscapeIsReadFromAStreamThatCannotSeek()
	{
		using var input = new Trickle(Encoding.UTF8.GetBytes("{\"a\":\"x\\u0041y\"}"));
		Assert.Equal("xAy", (string)JsonParser.Read(input)["a"]);
	}
}
