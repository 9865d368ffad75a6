/*
 * Checks DocumentConvertHelper on real files in a temporary directory that the finally block
 * deletes. A 400x200 red PNG is confirmed as needing a thumbnail and resized within a "50*50"
 * bound. A PDF type, found from an upper-case extension, gets a converter whose TryConvert must
 * copy the bytes unchanged and return false for a missing source.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Kingdee.BOS.FileConvert.Core;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Xunit;

namespace Enterprise.Tests
{
    public class P036_FileConvertCoreTests
    {
        [Fact]
        public void AnImageBecomesAThumbnailAndAPdfGoesThroughItsConverter()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p036_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // 400x200 picture -> thumbnail bounded by "50*50", aspect ratio kept: 50x25.
                string png = Path.Combine(dir, "photo.png");
                using (var bmp = new Bitmap(400, 200))
                {
                    // The Graphics object is disposed before the bitmap is saved, so the red fill
                    // is complete in the saved file.
                    using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                    bmp.Save(png, ImageFormat.Png);
                }
                Assert.True(DocumentConvertHelper.NeedConvertToNail(DocumentConvertHelper.GetDocumentType(".png")));
                string nail = Path.Combine(dir, "photo_nail.png");
                // 400x200 scaled to fit 50 wide gives 50x25, which also stays within 50 high.
                DocumentConvertHelper.ResizePic(new KDFile { Location = png }, nail, "50*50");
                // Image.FromFile keeps the file open; disposing it lets the directory be deleted
                // in the finally block.
                using (var thumb = Image.FromFile(nail))
                {
                    Assert.Equal(50, thumb.Width);
                    Assert.Equal(25, thumb.Height);
                }

                // A PDF gets the PDF converter, which writes the preview file.
                string pdf = Path.Combine(dir, "doc.pdf");
                byte[] content = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");
                File.WriteAllBytes(pdf, content);
                // ".PDF" is passed in upper case, so this also checks that the type lookup accepts
                // it.
                IPDFConverter converter = DocumentConvertHelper.GetDocumentConverter(DocumentConvertHelper.GetDocumentType(".PDF"));
                string preview = Path.Combine(dir, "preview.pdf");
                Assert.True(converter.TryConvert(pdf, preview, out string msg), msg);
                Assert.True(content.SequenceEqual(File.ReadAllBytes(preview)));
                // A missing source must give false through the return value, not an exception.
                Assert.False(converter.TryConvert(Path.Combine(dir, "missing.pdf"), Path.Combine(dir, "other.pdf"), out msg));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
