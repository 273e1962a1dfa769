namespace qbmws
{
	internal static class BigEndianNumber
	{
		/// <summary>
		/// An unsigned big-endian number without its leading zero bytes; zero keeps one byte.
		/// </summary>
		public static byte[] TrimLeadingZeros(byte[] value)
		{
			int start = 0;
			while (start < value.Length - 1 && value[start] == 0)
				start++;
			if (start == 0)
				return value;
			byte[] result = new byte[value.Length - start];
			System.Array.Copy(value, start, result, 0, result.Length);
			return result;
		}
	}
}
