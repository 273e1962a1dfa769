/*
 * Converts e-mail message files between MIME and Outlook MSG formats from the command line. Main
 * fills the static fields through TryParseArguments, and Run reads them afterwards, so parsing
 * must succeed before Run is called. Run splits the source path into a directory and a file mask,
 * converts each matching file with ConvertSingleFile, and turns the outcome into exit code 0, 1 or
 * 2. Each output name keeps the source file name and swaps the extension for the one that matches
 * the target format.
 */
using System;
using System.IO;
using qbmws;
using Rebex.Mail;

namespace Rebex.Samples
{
	/// <summary>
	/// Command line converter utility.
	/// </summary>
	class Program
	{
		/// <summary>
		/// These fields are set only by TryParseArguments. Ignore stays false unless -i or --ignore
		/// appears between the format and the two paths.
		/// </summary>
		private static MailFormat TargetFormat;
		private static String SourcePath;
		private static String TargetDir;
		private static bool Ignore;

		[STAThread]
		static int Main(string[] args)
		{
			Licensing.Key = "==Put_a_trial_key_here_to_start_your_evaluation==";
            
			try
			{
				// A failed parse prints the help text and returns 1, the same code Run uses when
				// conversion cannot start.
				if (TryParseArguments(args))
					return Run();
				else
				{
					ShowHelp();
					return 1;
				}
			}
			catch (Exception ex)
			{
				// whole application level error handling
				Console.WriteLine("Unhandled exception:");
				Console.WriteLine(ex.ToString());
				// Exceptions that Run does not catch end here with exit code 2, for example one
				// thrown by Directory.GetFiles for a bad mask.
				return 2;
			}
		}

		static int Run()
		{
			if (!Directory.Exists(TargetDir))
			{
				Console.WriteLine("Target directory '{0}' does not exist.", TargetDir);
				return 1;
			}
			
			// For example, C:\input\*.eml splits into the directory C:\input and the mask *.eml. A
			// bare mask such as *.eml gives an empty directory, which falls back to the current
			// directory.
			var sourceDir = Path.GetDirectoryName(SourcePath); // get directory

			if (string.IsNullOrEmpty(sourceDir))
				sourceDir = ".";

			if (!Directory.Exists(sourceDir))
			{
				Console.WriteLine("Source directory '{0}' does not exist.", sourceDir);
				return 1;
			}

			// get mask
			var fileMask = Path.GetFileName(SourcePath);

			// convert
			string[] files = Directory.GetFiles(sourceDir, fileMask, SearchOption.TopDirectoryOnly);

			// if there are no files that match the input fileMask, return error code
			if (files.Length == 0)
			{
				Console.WriteLine("No file matches\n  the directory '{0}'\n  and the file mask '{1}'.", sourceDir, fileMask);
				return 1;
			}

			// rc becomes 2 on the first failed file and never returns to 0. With --ignore the loop
			// keeps going, but the exit code still reports the failure.
			var rc = 0;

			foreach (string sourceFile in files)
			{
				try
				{
					// convert single file
					ConvertSingleFile(sourceFile, TargetFormat, TargetDir);
				}
				catch (MailException ex)
				{
					// Mail library errors print only their message. Any other exception, caught
					// below, prints its full text including the stack trace.
					Console.WriteLine("Conversion failed:");
					Console.WriteLine(ex.Message);
					rc = 2;
				}
				catch (Exception ex)
				{
					Console.WriteLine("Conversion failed:");
					Console.WriteLine(ex.ToString());
					rc = 2;
				}
				
				// Without --ignore the batch stops after the first failure. Files converted before
				// it stay in the target directory.
				if (rc != 0 && !Ignore)
					break;
			}

			return rc;
		}

		static void ShowHelp()
		{
			var name = AppDomain.CurrentDomain.FriendlyName;
			Console.WriteLine("=====================================================================");
			Console.WriteLine(" {0} ", name);
			Console.WriteLine("=====================================================================");
			Console.WriteLine();
			Console.WriteLine("Converts e-mail messages between different formats.");
			Console.WriteLine();
			Console.WriteLine("The program is a sample for Rebex Secure Mail for .NET component.");
			Console.WriteLine("For more info, see http://www.rebex.net/secure-mail.net/");
			Console.WriteLine();
			Console.WriteLine("Syntax:");
			Console.WriteLine(" MailConverter.exe to-msg|to-mime [--ignore] <input path or mask> <output dir>");
			Console.WriteLine();
			Console.WriteLine("  -i, --ignore  Errors during conversion do not terminate the batch operation.");
			Console.WriteLine("                Optional argument.");
			Console.WriteLine();
			Console.WriteLine("Examples:");
			Console.WriteLine(" MailConverter.exe to-mime --ignore C:\\input\\* C:\\output");
			Console.WriteLine(" MailConverter.exe to-msg --ignore C:\\input\\* C:\\output");
			Console.WriteLine(" MailConverter.exe to-mime C:\\input\\*.msg C:\\output");
			Console.WriteLine(" MailConverter.exe to-msg C:\\input\\*.eml C:\\output");
			Console.WriteLine(" MailConverter.exe to-mime C:\\input\\mail.msg C:\\output");
			Console.WriteLine(" MailConverter.exe to-msg C:\\input\\mail.eml C:\\output");
			Console.WriteLine();
			Console.WriteLine("Exit codes:");
			Console.WriteLine(" 0 - Successfully converted all input files.");
			Console.WriteLine(" 1 - The conversion did not start (bad arguments or invalid input).");
			Console.WriteLine(" 2 - An error occurred during the conversion.");
		}

		/// <summary>
		/// Source and target are printed before loading. If loading or saving fails, the line has
		/// no "done." and Run's catch prints the error after it.
		/// </summary>
		static void ConvertSingleFile(string sourceFile, MailFormat format, string targetDir)
		{
			string targetFile = CreateOutputFilename(sourceFile, format, targetDir);

			Console.Write("  {0} -> {1} ... ", sourceFile, targetFile);

			var message = new MailMessage();

			message.Load(sourceFile);
			message.Save(targetFile, format);

			Console.WriteLine("done.");
		}

		/// <summary>
		/// Accepts 3 or 4 arguments: the format first, the source and target last, and at most one
		/// option between them. For example, "to-msg --ignore C:\in\* C:\out" has Length 4, so
		/// SourcePath = args[2], TargetDir = args[3], and the loop checks only args[1]. The paths
		/// are assigned before the format is checked, so they are set even when false is returned.
		/// The format and option are matched case-insensitively.
		/// </summary>
		static bool TryParseArguments(string[] args)
		{
			// check argument count
			if (args == null || args.Length < 3 || args.Length > 4)
				return false;

			// format
			var format = args[0];

			// input/output
			SourcePath = args[args.Length - 2];
			TargetDir = args[args.Length - 1];

			// check format
			var lower = format.ToLowerInvariant();
			switch (lower)
			{
				case "to-mime":
					TargetFormat = MailFormat.Mime;
					break;
				case "to-msg":
					TargetFormat = MailFormat.OutlookMsg;
					break;
				default:
					Console.WriteLine();
					Console.WriteLine("Invalid format specified: {0}.", format);
					Console.WriteLine();
					return false;
			}

			// other arguments

			for (int i = 1; i < args.Length - 2; i++)
			{
				lower = args[i].ToLowerInvariant();

				if (lower == "-i" || lower == "--ignore")
				{
					Ignore = true;
				}
				else
				{
					Console.WriteLine();
					Console.WriteLine("Unknown option: {0}.", args[i]);
					Console.WriteLine();
					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// For example, C:\input\mail.msg with MailFormat.Mime and C:\output gives
		/// C:\output\mail.eml. Two sources that differ only in extension map to the same target
		/// name.
		/// </summary>
		private static string CreateOutputFilename(string sourceFile, MailFormat format, string targetDir)
		{
			var filename = Path.GetFileNameWithoutExtension(sourceFile);
			var extension = GetFileExtensionFromMailFormat(format);

			return Path.Combine(targetDir, filename + extension);
		}

		/// <summary>
		/// Maps only the two formats that TryParseArguments can choose. Any other value throws
		/// NotSupportedException.
		/// </summary>
		private static string GetFileExtensionFromMailFormat(MailFormat format)
		{
			switch (format)
			{
				case MailFormat.Mime:
					return ".eml";
				case MailFormat.OutlookMsg:
					return ".msg";
				default:
					throw new NotSupportedException(String.Format("Output format '{0}' is not supported.", format));
			}
		}
	}
}
