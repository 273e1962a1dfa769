namespace qbmws
{
	/// <summary>
	/// Identity of a built part of the library: which part, its name, build number, version,
	/// target platform and kind of build.
	/// </summary>
	internal sealed class BuildIdentity
	{
		public BuildIdentity(LibraryPart part, string name, int build, string version, string platform, BuildKind kind)
		{
			Part = part;
			Name = name;
			Build = build;
			Version = version;
			Platform = platform;
			Kind = kind;
		}

		public LibraryPart Part { get; private set; }
		public string Name { get; private set; }
		public int Build { get; private set; }
		public string Version { get; private set; }
		public string Platform { get; private set; }
		public BuildKind Kind { get; private set; }
	}
}
