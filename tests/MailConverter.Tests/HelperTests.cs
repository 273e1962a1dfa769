using System.Globalization;
using System.Security.Cryptography;
using qbmws;
using Xunit;

namespace MailConverter.Tests;

public class HelperTests
{
	[Fact]
	public async Task AsyncReadOfABufferCanBeAwaited()
	{
		using var buffer = new PooledBuffer<byte>(16);
		buffer.Write(segment => 4);
		int consumed = await buffer.ReadAsync(async segment => { await Task.Yield(); return 3; });
		Assert.Equal(3, consumed);
		Assert.Equal(1, buffer.Length);
	}

	[Fact]
	public void FixedKeySizeIsListedOnce()
	{
		Assert.Equal(new[] { 256 }, new KeySizes(256, 256, 0).Enumerate().Take(3));
	}

	[Fact]
	public void StoredFileTimesAreKept()
	{
		var path = Path.Combine(TestFiles.NewDir(), "a.txt");
		File.WriteAllText(path, "abc");
		var write = new DateTime(2010, 5, 5, 0, 0, 0, DateTimeKind.Utc);
		var access = new DateTime(2020, 2, 2, 0, 0, 0, DateTimeKind.Utc);
		new DotNetFileSystem().SetInfo(path, new ItemInfo(null, null, null, 3, new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc), write, access));
		Assert.Equal(write, File.GetLastWriteTimeUtc(path));
		Assert.Equal(access, File.GetLastAccessTimeUtc(path));
	}

	[Fact]
	public void DatesParseAlikeInEveryCulture()
	{
		var culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.True(StringHelper.TryParseDateTime("01/02/2025", out DateTime date));
			Assert.Equal(new DateTime(2025, 1, 2), date);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}
