// Stand-in for SevenZipSharp: SevenZipCompressor packs files into an archive of the chosen format
// and level, SevenZipExtractor unpacks an archive (optionally with a password) into a folder. Both run
// the 7-Zip program: the one SetLibraryPath names if it is an executable, else 7zz, 7z, 7za or 7zr
// from PATH. A missing program or a non-zero exit code raises a SevenZipException with 7-Zip's output.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SevenZip
{
	public enum CompressionLevel
	{
		None,
		Fast,
		Low,
		Normal,
		High,
		Ultra
	}

	public enum OutArchiveFormat
	{
		SevenZip,
		Zip,
		GZip,
		BZip2,
		Tar,
		XZ
	}

	public class SevenZipException : Exception
	{
		public SevenZipException(string message) : base(message)
		{
		}
	}

	/// <summary>Finds and runs the 7-Zip program.</summary>
	internal static class SevenZipProgram
	{
		private static string _libraryPath;

		public static void SetPath(string libraryPath)
		{
			_libraryPath = libraryPath;
		}

		private static string Find()
		{
			string given = NativePath(_libraryPath);
			if (!string.IsNullOrEmpty(given) && File.Exists(given) && !given.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
			{
				return given;
			}
			string[] names = Path.DirectorySeparatorChar == '\\' ? new[] { "7z.exe", "7za.exe" } : new[] { "7zz", "7z", "7za", "7zr" };
			foreach (string folder in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
			{
				foreach (string name in names)
				{
					string candidate = Path.Combine(folder, name);
					if (folder.Length > 0 && File.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			throw new SevenZipException("The 7-Zip program was not found (library path '" + _libraryPath + "', and none of " + string.Join(", ", names) + " on PATH).");
		}

		/// <summary>A Windows-style path in this system's separators.</summary>
		public static string NativePath(string path)
		{
			return path == null || Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', '/');
		}

		public static void Run(IEnumerable<string> arguments)
		{
			StringBuilder line = new StringBuilder();
			foreach (string argument in arguments)
			{
				line.Append(line.Length == 0 ? string.Empty : " ").Append('"').Append(argument.Replace("\"", "\\\"")).Append('"');
			}
			ProcessStartInfo start = new ProcessStartInfo(Find(), line.ToString())
			{
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				CreateNoWindow = true
			};
			using (Process process = Process.Start(start))
			{
				process.StandardInput.Close();
				string error = process.StandardError.ReadToEndAsync().Result;
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
				{
					throw new SevenZipException("7-Zip failed with exit code " + process.ExitCode + ": " + (error.Length > 0 ? error : output).Trim());
				}
			}
		}
	}

	public class SevenZipCompressor
	{
		public SevenZipCompressor()
		{
			this.CompressionLevel = CompressionLevel.Normal;
			this.ArchiveFormat = OutArchiveFormat.SevenZip;
		}

		/// <summary>Names the 7-Zip library or program to use; a library (.dll) path means the
		/// program is looked up on PATH.</summary>
		public static void SetLibraryPath(string libraryPath)
		{
			SevenZipProgram.SetPath(libraryPath);
		}

		public CompressionLevel CompressionLevel { get; set; }

		public OutArchiveFormat ArchiveFormat { get; set; }

		/// <summary>Packs the files (stored under their own names) into a new or existing archive.</summary>
		public void CompressFiles(string archiveName, params string[] fileFullNames)
		{
			List<string> arguments = new List<string> { "a", "-y", "-t" + FormatSwitch(this.ArchiveFormat), "-mx=" + LevelSwitch(this.CompressionLevel), "--", SevenZipProgram.NativePath(archiveName) };
			foreach (string file in fileFullNames)
			{
				arguments.Add(SevenZipProgram.NativePath(file));
			}
			SevenZipProgram.Run(arguments);
		}

		private static string FormatSwitch(OutArchiveFormat format)
		{
			switch (format)
			{
				case OutArchiveFormat.Zip: return "zip";
				case OutArchiveFormat.GZip: return "gzip";
				case OutArchiveFormat.BZip2: return "bzip2";
				case OutArchiveFormat.Tar: return "tar";
				case OutArchiveFormat.XZ: return "xz";
				default: return "7z";
			}
		}

		private static int LevelSwitch(CompressionLevel level)
		{
			switch (level)
			{
				case CompressionLevel.None: return 0;
				case CompressionLevel.Fast: return 1;
				case CompressionLevel.Low: return 3;
				case CompressionLevel.High: return 7;
				case CompressionLevel.Ultra: return 9;
				default: return 5;
			}
		}
	}

	public class SevenZipExtractor : IDisposable
	{
		private readonly string _archive;

		private readonly string _password;

		public SevenZipExtractor(string archiveFullName) : this(archiveFullName, null)
		{
		}

		public SevenZipExtractor(string archiveFullName, string password)
		{
			this._archive = SevenZipProgram.NativePath(archiveFullName);
			if (!File.Exists(this._archive))
			{
				throw new SevenZipException("The archive " + archiveFullName + " does not exist.");
			}
			this._password = password;
		}

		/// <summary>Unpacks every entry, with its folders, into the directory, overwriting files.</summary>
		public void ExtractArchive(string directory)
		{
			List<string> arguments = new List<string> { "x", "-y", "-o" + SevenZipProgram.NativePath(directory) };
			if (!string.IsNullOrEmpty(this._password))
			{
				arguments.Add("-p" + this._password);
			}
			arguments.Add("--");
			arguments.Add(this._archive);
			SevenZipProgram.Run(arguments);
		}

		public void Dispose()
		{
		}
	}
}
