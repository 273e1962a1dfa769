namespace qbmws
{
	internal static class BuildInfo
	{
		public static jmlce Create()
		{
			// The version string repeats the build number 9673 that is passed beside it.
			return new jmlce(odnse.jssxo, "Common", 9673, "8.0.9673", ".NET Framework 4.0-4.8", xcqzz.pothz);
		}
	}
}
