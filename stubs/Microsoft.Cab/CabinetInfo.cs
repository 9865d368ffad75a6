// Replacement for Microsoft.Cab's CabinetInfo (library not served by any registry): packs a directory
// into one archive file and unpacks single files or everything from it. The archive is a zip container
// (System.IO.Compression), so packages are written and read by this program alike; member names inside
// the archive are relative paths, matched without regard to case or to '\' versus '/'.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Microsoft.Cab
{
	public class CabinetInfo
	{
		private readonly string path;

		public CabinetInfo(string path)
		{
			this.path = path;
		}

		/// <summary>
		/// Extracts the member fileName to destFileName (overwriting it); a missing archive or member
		/// raises CabinetExtractException.
		/// </summary>
		public void ExtractFile(string fileName, string destFileName)
		{
			try
			{
				using (ZipArchive archive = ZipFile.OpenRead(this.path))
				{
					string name = NormalizeName(fileName);
					ZipArchiveEntry entry = archive.Entries.FirstOrDefault(e => string.Equals(NormalizeName(e.FullName), name, StringComparison.OrdinalIgnoreCase));
					if (entry == null)
					{
						throw new CabinetExtractException(string.Format("File {0} not found in cabinet {1}", fileName, this.path));
					}
					ExtractEntry(entry, destFileName, true);
				}
			}
			catch (CabinetExtractException)
			{
				throw;
			}
			catch (Exception ex) when (ex is IOException || ex is InvalidDataException)
			{
				throw new CabinetExtractException(string.Format("Can't extract {0} from cabinet {1}", fileName, this.path), ex);
			}
		}

		/// <summary>
		/// Extracts every member below destDirectory, keeping relative paths; update=false keeps files
		/// that already exist. callback is told of each file.
		/// </summary>
		public void ExtractAll(string destDirectory, bool update = true, CabinetStatusCallback callback = null, object context = null)
		{
			try
			{
				using (ZipArchive archive = ZipFile.OpenRead(this.path))
				{
					foreach (ZipArchiveEntry entry in archive.Entries)
					{
						string name = NormalizeName(entry.FullName);
						if (name.Length == 0 || name.EndsWith(Path.DirectorySeparatorChar.ToString()))
						{
							continue;
						}
						ExtractEntry(entry, Path.Combine(destDirectory, name), update);
						if (callback != null)
						{
							callback(new CabinetStatus(name), context);
						}
					}
				}
			}
			catch (Exception ex) when (ex is IOException || ex is InvalidDataException)
			{
				throw new CabinetExtractException(string.Format("Can't extract cabinet {0}", this.path), ex);
			}
		}

		/// <summary>
		/// Writes the files of sourceDirectory (and its subdirectories when asked) into this cabinet,
		/// replacing an existing one.
		/// </summary>
		public void CompressDirectory(string sourceDirectory, bool includeSubdirectories, CabinetCompressionLevel compressionLevel, CabinetStatusCallback callback, object context)
		{
			string root = Path.GetFullPath(sourceDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			SearchOption option = includeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			if (File.Exists(this.path))
			{
				File.Delete(this.path);
			}
			using (ZipArchive archive = ZipFile.Open(this.path, ZipArchiveMode.Create))
			{
				foreach (string file in Directory.GetFiles(root, "*", option))
				{
					string name = Path.GetFullPath(file).Substring(root.Length);
					archive.CreateEntryFromFile(file, name.Replace(Path.DirectorySeparatorChar, '/'), CompressionLevel.Fastest);
					if (callback != null)
					{
						callback(new CabinetStatus(name), context);
					}
				}
			}
		}

		/// <summary>
		/// The members of the cabinet; each FullName is the cabinet path joined with the member path.
		/// </summary>
		public CabinetFileInfo[] GetFiles()
		{
			using (ZipArchive archive = ZipFile.OpenRead(this.path))
			{
				List<CabinetFileInfo> files = new List<CabinetFileInfo>();
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string name = NormalizeName(entry.FullName);
					if (name.Length > 0 && !name.EndsWith(Path.DirectorySeparatorChar.ToString()))
					{
						files.Add(new CabinetFileInfo(Path.Combine(this.path, name)));
					}
				}
				return files.ToArray();
			}
		}

		private static string NormalizeName(string name)
		{
			return name.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
		}

		private static void ExtractEntry(ZipArchiveEntry entry, string destFileName, bool overwrite)
		{
			if (!overwrite && File.Exists(destFileName))
			{
				return;
			}
			string dir = Path.GetDirectoryName(destFileName);
			if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			entry.ExtractToFile(destFileName, true);
		}
	}
}
