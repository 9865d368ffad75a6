/*
 * Archives files into a single .gz archive and restores them. Both directions return a GZipResult
 * that is filled step by step with paths, sizes, the per-file GZipFileInfo list and, on failure,
 * the caught exception's message instead of a thrown error. The intermediate temporary file is
 * named with a fresh GUID, is placed in the destination folder, and is deleted in a finally block
 * whichever way the work ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace IxbeNo.Core.MFG.FileCompress.GZip
{
    /// <summary>
    /// One file packed into (or unpacked from) a GZip archive of GZipCompressHelper.
    /// </summary>
    public class GZipFileInfo
    {
        /// <summary>
        /// Position of the file in archive order, counted from 0 as records are written or read.
        /// </summary>
        public int Index;
        public string RelativePath;
        public string LocalPath;
        public long Length;
        public DateTime ModifiedDate;
        /// <summary>
        /// Set once the file's record has been fully written to the temporary file;
        /// RestoredFromTempFile is the matching flag when the file is written back to disk.
        /// </summary>
        public bool AddedToTempFile;
        public bool RestoredFromTempFile;
    }

    /// <summary>
    /// Packs several files into one .gz archive and back: the files are first written one after
    /// another into a temporary file (relative path, length, write time, content), which is then
    /// GZip-compressed into the archive; unpacking reverses the two steps.
    /// </summary>
    public static class GZipCompressHelper
    {
        /// <summary>
        /// All files of sourceDirectory (with its sub folders) into destDirectory\zipFileName.
        /// </summary>
        public static GZipResult Compress(string sourceDirectory, string destDirectory, string zipFileName)
        {
            // A missing source folder is not an error: it yields an empty file list, so the
            // archive holds no records and CompressionPercent ends as 0.
            FileInfo[] files = Directory.Exists(sourceDirectory)
                ? new DirectoryInfo(sourceDirectory).GetFiles("*", SearchOption.AllDirectories)
                : new FileInfo[0];
            return Compress(files, sourceDirectory, destDirectory, zipFileName);
        }

        /// <summary>
        /// The given files (paths kept relative to rootDirectory) into destDirectory\zipFileName.
        /// </summary>
        public static GZipResult Compress(FileInfo[] files, string rootDirectory, string destDirectory, string zipFileName)
        {
            GZipResult result = new GZipResult();
            try
            {
                if (!Directory.Exists(destDirectory))
                {
                    Directory.CreateDirectory(destDirectory);
                }
                // Trailing separators are trimmed so the prefix test below sees exactly one
                // separator: root C:\data\ becomes C:\data, and C:\data\a\b.txt then yields the
                // relative path a\b.txt.
                string root = Path.GetFullPath(rootDirectory ?? string.Empty).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                result.TempFile = Path.Combine(destDirectory, Guid.NewGuid().ToString("N") + ".tmp");
                result.ZipFile = Path.Combine(destDirectory, zipFileName);
                List<GZipFileInfo> infos = new List<GZipFileInfo>();
                using (BinaryWriter writer = new BinaryWriter(File.Create(result.TempFile)))
                {
                    foreach (FileInfo file in files ?? new FileInfo[0])
                    {
                        GZipFileInfo info = new GZipFileInfo();
                        info.Index = infos.Count;
                        info.LocalPath = file.FullName;
                        // The prefix check ignores case. A file outside the root keeps only its
                        // file name, so no sub folders are recreated for it when unpacking.
                        info.RelativePath = file.FullName.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                            ? file.FullName.Substring(root.Length + 1)
                            : file.Name;
                        // The whole file is read into memory before its record is written.
                        byte[] content = File.ReadAllBytes(file.FullName);
                        info.Length = content.LongLength;
                        info.ModifiedDate = file.LastWriteTime;
                        // Each record is laid out in the order Decompress reads it back: the path
                        // with '/' separators as a length-prefixed string, the byte count as an
                        // Int64, the last write time as Ticks, then the raw bytes.
                        writer.Write(info.RelativePath.Replace('\\', '/'));
                        writer.Write(info.Length);
                        writer.Write(info.ModifiedDate.Ticks);
                        // Write(byte[]) adds no length prefix, which is why the length is written
                        // separately just before the content.
                        writer.Write(content);
                        info.AddedToTempFile = true;
                        infos.Add(info);
                    }
                }
                result.Files = infos.ToArray();
                result.FileCount = infos.Count;
                result.TempFileSize = new FileInfo(result.TempFile).Length;
                // The GZipStream is disposed first, as the innermost using, so the compressed data
                // is flushed into the archive before its size is read below.
                using (FileStream source = File.OpenRead(result.TempFile))
                using (FileStream target = File.Create(result.ZipFile))
                using (GZipStream zip = new GZipStream(target, CompressionMode.Compress))
                {
                    source.CopyTo(zip);
                }
                result.ZipFileSize = new FileInfo(result.ZipFile).Length;
                // Gives the percentage saved, as a whole number. A 1000-byte temp file and a
                // 250-byte archive give 100 - 25000 / 1000 = 75. An archive larger than its input
                // gives a negative value, and an empty temp file gives 0.
                result.CompressionPercent = result.TempFileSize > 0 ? (int)(100 - result.ZipFileSize * 100 / result.TempFileSize) : 0;
            }
            catch (Exception ex)
            {
                // Fields filled before the failure stay in the result, so callers can see how far
                // the work got.
                result.HasErr = true;
                result.ErrorMessages = ex.Message;
            }
            finally
            {
                // Runs on success and on failure alike, so a temporary file that was created is
                // removed either way.
                DeleteTempFile(result);
            }
            return result;
        }

        /// <summary>
        /// Unpacks sourceDirectory\zipFileName into destDirectory (sub folders as packed).
        /// </summary>
        public static GZipResult Decompress(string sourceDirectory, string destDirectory, string zipFileName)
        {
            GZipResult result = new GZipResult();
            try
            {
                result.ZipFile = Path.Combine(sourceDirectory, zipFileName);
                // A missing archive becomes a FileNotFoundException, which the catch below reports
                // through HasErr.
                if (!File.Exists(result.ZipFile))
                {
                    throw new FileNotFoundException(result.ZipFile);
                }
                if (!Directory.Exists(destDirectory))
                {
                    Directory.CreateDirectory(destDirectory);
                }
                result.ZipFileSize = new FileInfo(result.ZipFile).Length;
                // The decompressed content first goes to a temporary file, so the reader can
                // compare its position against a known stream length.
                result.TempFile = Path.Combine(destDirectory, Guid.NewGuid().ToString("N") + ".tmp");
                using (FileStream source = File.OpenRead(result.ZipFile))
                using (GZipStream zip = new GZipStream(source, CompressionMode.Decompress))
                using (FileStream target = File.Create(result.TempFile))
                {
                    zip.CopyTo(target);
                }
                result.TempFileSize = new FileInfo(result.TempFile).Length;
                List<GZipFileInfo> infos = new List<GZipFileInfo>();
                using (BinaryReader reader = new BinaryReader(File.OpenRead(result.TempFile)))
                {
                    // Records are read until the temporary file ends. ReadString and ReadInt64
                    // throw EndOfStreamException if the file ends in the middle of a record, and
                    // the catch turns that into an error result.
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                    {
                        GZipFileInfo info = new GZipFileInfo();
                        info.Index = infos.Count;
                        info.RelativePath = reader.ReadString();
                        info.Length = reader.ReadInt64();
                        info.ModifiedDate = new DateTime(reader.ReadInt64());
                        // ReadBytes returns fewer bytes without throwing when the data runs out,
                        // so a short last record is written out as a shorter file.
                        byte[] content = reader.ReadBytes((int)info.Length);
                        // The stored '/' separators are turned back into the platform separator,
                        // and sub folders are recreated below destDirectory.
                        info.LocalPath = Path.Combine(destDirectory, info.RelativePath.Replace('/', Path.DirectorySeparatorChar));
                        string folder = Path.GetDirectoryName(info.LocalPath);
                        if (!Directory.Exists(folder))
                        {
                            Directory.CreateDirectory(folder);
                        }
                        // An existing file at the same path is overwritten.
                        File.WriteAllBytes(info.LocalPath, content);
                        // The stored ticks come back as a DateTime of unspecified kind, which
                        // SetLastWriteTime treats as local time, matching the LastWriteTime value
                        // read when packing.
                        File.SetLastWriteTime(info.LocalPath, info.ModifiedDate);
                        info.RestoredFromTempFile = true;
                        infos.Add(info);
                    }
                }
                // Files already written stay on disk if a later record fails, but Files and
                // FileCount are filled only after the whole archive has been read.
                result.Files = infos.ToArray();
                result.FileCount = infos.Count;
            }
            catch (Exception ex)
            {
                result.HasErr = true;
                result.ErrorMessages = ex.Message;
            }
            finally
            {
                DeleteTempFile(result);
            }
            return result;
        }

        private static void DeleteTempFile(GZipResult result)
        {
            // TempFile is still null when the work failed before a temp path was chosen, as with a
            // missing archive, and then nothing is deleted.
            if (result.TempFile != null && File.Exists(result.TempFile))
            {
                File.Delete(result.TempFile);
                result.TempFileDeleted = true;
            }
        }
    }
}
