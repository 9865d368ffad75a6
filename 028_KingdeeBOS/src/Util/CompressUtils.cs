/*
 * Packs every file under a directory tree, searched recursively, into one zip archive stored
 * without compression (level 0), with entry names relative to the source directory. A missing
 * source directory returns without creating the zip file. The output stream is finished and closed
 * in the finally block even when reading a file throws.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Kingdee.BOS.Util
{
    public class CompressUtils
    {
        public static void CreateZipFile(string sourceDirectory, string zipFilePath)
        {
            if (!Directory.Exists(sourceDirectory))
                return;

            ZipOutputStream zipOutputStream = null;

            try
            {
                zipOutputStream = new ZipOutputStream(File.Create(zipFilePath));
                zipOutputStream.SetLevel(0);

                byte[] buffer = new byte[4096];

                string[] filenames = System.IO.Directory.GetFiles(sourceDirectory, "*.*", System.IO.SearchOption.AllDirectories);

                foreach (string file in filenames)
                {
                    // Strips the source path from the entry name: source C:\a and file
                    // C:\a\b\c.txt give b\c.txt.
                    ZipEntry entry = new ZipEntry(file.Replace(sourceDirectory, "").TrimStart('\\'));
                    entry.DateTime = System.DateTime.Now;

                    zipOutputStream.PutNextEntry(entry);

                    using (FileStream fileStream = System.IO.File.OpenRead(file))
                    {
                        int sourceBytes;

                        do
                        {
                            // The last Read returns 0, so the final Write is zero bytes and the
                            // loop ends.
                            sourceBytes = fileStream.Read(buffer, 0, buffer.Length);
                            zipOutputStream.Write(buffer, 0, sourceBytes);
                        }
                        while (sourceBytes > 0);
                    }
                }
            }
            finally
            {
                if (zipOutputStream != null)
                {
                    zipOutputStream.Finish();
                    zipOutputStream.Close();
                }
            }
        }
    }
}
