using System.Diagnostics;

namespace MailConverter.Tests;

/// <summary>
/// Sample files and a way to run the program as a user does.
/// </summary>
internal static class TestFiles
{
	public static string Samples { get; } = FindSamples();

	private static string FindSamples()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			var candidate = Path.Combine(dir.FullName, "shared", "samples");
			if (Directory.Exists(candidate))
				return candidate;
		}
		throw new DirectoryNotFoundException("shared/samples not found above " + AppContext.BaseDirectory);
	}

	public static string Sample(string name) => Path.Combine(Samples, name);

	public static string NewDir()
	{
		var dir = Path.Combine(Path.GetTempPath(), "mc-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>
	/// Runs MailConverter in its own process and returns its exit code and output.
	/// </summary>
	public static (int Code, string Output) Run(string workDir, params string[] args)
	{
		var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = workDir, RedirectStandardOutput = true, RedirectStandardError = true };
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "MailConverter.dll"));
		foreach (var a in args)
			psi.ArgumentList.Add(a);
		using var p = Process.Start(psi)!;
		var output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
		p.WaitForExit();
		return (p.ExitCode, output);
	}
}
