/*
 * Exercises the file server's storage layer. An object-storage service pointed at a loopback
 * endpoint saves a local file, reads it back whole and from a start offset, then deletes it. A
 * separate test checks that the upload security check accepts an ordinary zip. Temp files get
 * unique names and are deleted in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.FileServer.Core.StorageService;
using Xunit;

namespace Enterprise.Tests
{
    public class P064_FileServerCoreTests
    {
        [Fact]
        public void AFileStoredInPartsIsReadBackWholeAndByPart()
        {
            // 6 MB + 3 bytes: SaveFile sends a 5 MB part and a short last part.
            byte[] data = new byte[6 * 1024 * 1024 + 3];
            // A fixed seed gives the same bytes on every run.
            new Random(64).NextBytes(data);
            string local = Path.Combine(Path.GetTempPath(), "p064_" + Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(local, data);
            try
            {
                var service = new ALiOssService();
                var args = new ALiOssServiceArgs { Endpoint = "127.0.0.1", AccessKey = "k", SecretAccessKey = "s", Bucket = "p064" };
                string key = "attachments/" + Guid.NewGuid().ToString("N") + ".bin";

                string stored = service.SaveFile(args, new CloudFile { FileUrl = local, UploadDir = key });
                Assert.Equal(key, stored);

                byte[] whole = service.DownloadFile(args, new CloudFile { FileUrl = key });
                Assert.True(data.SequenceEqual(whole));

                long start = 4 * 1024 * 1024 + 100; // spans the join of the two stored parts
                // DownloadFileByPart returns 1 MB from StartIndex here: 4 MB + 100 plus 1 MB stays
                // inside the 6 MB + 3 file, so a full part is expected.
                byte[] part = service.DownloadFileByPart(args, new CloudFile { FileUrl = key, StartIndex = start });
                Assert.Equal(1024 * 1024, part.Length);
                Assert.True(data.Skip((int)start).Take(part.Length).SequenceEqual(part));

                Assert.True(service.DeleteFile(args, new CloudFile { FileUrl = key }));
                // After deletion, any exception from a whole-file read counts as the key being
                // gone.
                Assert.ThrowsAny<Exception>(() => service.DownloadFile(args, new CloudFile { FileUrl = key }));
            }
            finally
            {
                File.Delete(local);
            }
        }

        [Fact]
        public void AnOrdinaryZipPassesTheUploadSecurityCheck()
        {
            // 200 KB of random letters: the entry deflates to a bit over half its size, far inside the default ratio limit (20).
            var random = new Random(64);
            byte[] text = new byte[200 * 1024];
            // Only the letters a to z from the seeded generator, so the text compresses, but not
            // heavily.
            for (int i = 0; i < text.Length; i++) text[i] = (byte)('a' + random.Next(26));
            string zip = Path.Combine(Path.GetTempPath(), "p064_" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                using (var zs = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zip)))
                {
                    zs.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("notes.txt"));
                    zs.Write(text, 0, text.Length);
                }
                var file = new Kingdee.BOS.FileServer.Core.KDFile { Location = zip, suffix = ".zip", Name = "notes.zip" };

                bool ok = new Kingdee.BOS.FileServer.Core.Utils.FileSecurityVerification()
                    .CheckFile(new Kingdee.BOS.Context(), file, true, string.Empty, out string errMsg);

                // errMsg carries the check's reason on refusal and serves as the assertion's
                // failure message.
                Assert.True(ok, errMsg);
            }
            finally
            {
                File.Delete(zip);
            }
        }
    }
}
