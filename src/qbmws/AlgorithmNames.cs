namespace qbmws
{
	internal static class AlgorithmNames
	{
		/// <summary>
		/// The decimal number at the end of an algorithm name, e.g. 768 for "mlkem768"; zero when
		/// the name does not end in digits or the number is too large.
		/// </summary>
		public static int TrailingNumber(string name)
		{
			int start = name.Length;
			while (start > 0 && name[start - 1] >= '0' && name[start - 1] <= '9')
				start--;
			int value;
			if (start == name.Length || !Invariant.TryParseInt32(name.Substring(start), out value))
				return 0;
			return value;
		}
	}
}
