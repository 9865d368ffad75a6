/*
 * Stamps repeated, rotated, semi-transparent gray text over an image or over every page of a PDF,
 * and writes the result to OutputFilePath. AddWatermark is the entry point: it checks the input
 * extension through CanAddWatermark, then sends .pdf files to the PDFsharp path and the listed
 * image types to the System.Drawing path. Both paths measure the text once and ask Positions for a
 * grid of start points, then draw the text at each point under its own translate-and-rotate.
 * Exceptions from the drawing code are caught and come back as the result's Message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Kingdee.BOS.FileServer.Core.Editor;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Kingdee.BOS.FileConvert.Core
{
    /// <summary>
    /// 文件编辑：给下载的文件加文字水印（图片用 System.Drawing，PDF 用 PDFsharp）。
    /// 文字按 Angle 旋转，按 DistanceX/DistanceY 的间距铺满页面，透明度为 Opactity。
    /// </summary>
    public static class FileEditorHelper
    {
        /// <summary>
        /// Compared ignoring case, so .PNG and .Jpg match as well.
        /// </summary>
        private static readonly HashSet<string> _imageExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

        public static bool CanAddWatermark(WatermarkOptions options)
        {
            // A null path becomes an empty string, whose extension is empty, so the file is
            // rejected instead of throwing.
            string ext = Path.GetExtension(options.InputFilePath ?? string.Empty);
            return _imageExtensions.Contains(ext) || ".pdf".Equals(ext, StringComparison.OrdinalIgnoreCase);
        }

        public static WatermarkResult AddWatermark(WatermarkOptions options)
        {
            var result = new WatermarkResult();
            // An unsupported extension or empty text ends here with only Message set, and Success
            // is never assigned. The same holds when drawing throws, so callers must test Success.
            if (!CanAddWatermark(options) || string.IsNullOrEmpty(options.WatermarkText))
            {
                result.Message = "not supported";
                return result;
            }
            try
            {
                if (".pdf".Equals(Path.GetExtension(options.InputFilePath), StringComparison.OrdinalIgnoreCase))
                {
                    AddPdfWatermark(options);
                }
                else
                {
                    AddImageWatermark(options);
                }
                result.Success = true;
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
            }
            return result;
        }

        private static void AddImageWatermark(WatermarkOptions options)
        {
            // The source is drawn onto a new Bitmap of the same size instead of being edited in
            // place, because Graphics.FromImage cannot draw on indexed-colour images such as many
            // GIFs. The new Bitmap uses the default 32-bit ARGB format.
            using (var source = Image.FromFile(options.InputFilePath))
            using (var bitmap = new Bitmap(source.Width, source.Height))
            {
                // The font is sized in pixels to match the bitmap. Alpha is 255 × Opactity
                // truncated, so 0.3 gives 76. An Opactity outside 0–1 gives an alpha that
                // Color.FromArgb rejects, and AddWatermark reports that exception as its Message.
                using (var g = Graphics.FromImage(bitmap))
                using (var font = new Font(options.Fontfamily ?? FontFamily.GenericSansSerif.Name, options.FontSize, GraphicsUnit.Pixel))
                using (var brush = new SolidBrush(Color.FromArgb((int)(255 * options.Opactity), Color.Gray)))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.DrawImage(source, 0, 0, source.Width, source.Height);
                    SizeF size = g.MeasureString(options.WatermarkText, font);
                    foreach (PointF p in Positions(source.Width, source.Height, size.Width, size.Height, options))
                    {
                        // Saving and restoring state around each stamp stops the translation and
                        // rotation from accumulating, so every copy rotates by Angle about its own
                        // start point.
                        GraphicsState state = g.Save();
                        g.TranslateTransform(p.X, p.Y);
                        g.RotateTransform(options.Angle);
                        g.DrawString(options.WatermarkText, font, brush, 0, 0);
                        g.Restore(state);
                    }
                }
                // JPEG, BMP and GIF sources keep their format; PNG and any other source format are
                // written as PNG.
                ImageFormat format = source.RawFormat.Equals(ImageFormat.Jpeg) ? ImageFormat.Jpeg
                    : source.RawFormat.Equals(ImageFormat.Bmp) ? ImageFormat.Bmp
                    : source.RawFormat.Equals(ImageFormat.Gif) ? ImageFormat.Gif : ImageFormat.Png;
                bitmap.Save(options.OutputFilePath, format);
            }
        }

        private static void AddPdfWatermark(WatermarkOptions options)
        {
            // Modify mode lets the opened document be saved with the added content.
            using (PdfDocument document = PdfReader.Open(options.InputFilePath, PdfDocumentOpenMode.Modify))
            {
                // The size is in PDF points, not pixels as in the image path, matching the
                // page-size units passed to Positions.
                var font = new XFont(options.Fontfamily ?? "Arial", options.FontSize);
                // Uses gray 128,128,128 with the same truncated alpha as the image path.
                var brush = new XSolidBrush(XColor.FromArgb((int)(255 * options.Opactity), 128, 128, 128));
                foreach (PdfPage page in document.Pages)
                {
                    // Append draws over the existing page content, so the watermark sits on top of
                    // it.
                    using (XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
                    {
                        XSize size = gfx.MeasureString(options.WatermarkText, font);
                        foreach (PointF p in Positions((float)page.Width.Point, (float)page.Height.Point, (float)size.Width, (float)size.Height, options))
                        {
                            XGraphicsState state = gfx.Save();
                            gfx.TranslateTransform(p.X, p.Y);
                            gfx.RotateTransform(options.Angle);
                            gfx.DrawString(options.WatermarkText, font, brush, 0, 0);
                            gfx.Restore(state);
                        }
                    }
                }
                document.Save(options.OutputFilePath);
            }
        }

        // 水印文字的起点：每行、每列之间相隔文字大小加 DistanceX/DistanceY
        private static IEnumerable<PointF> Positions(float width, float height, float textWidth, float textHeight, WatermarkOptions options)
        {
            // Each step is the text size plus the gap, but never below 1, so a zero or negative
            // gap cannot stall the loops. For example, a 100×50 area with 30×10 text, DistanceX 20
            // and DistanceY 10 gives steps of 50 and 20. That yields columns at 0 and 50 and rows
            // at 0, 20, 40 and 60, for eight points.
            float stepX = Math.Max(1f, textWidth + options.DistanceX);
            float stepY = Math.Max(1f, textHeight + options.DistanceY);
            // Rows run one step past the bottom edge while columns stop before the right edge, so
            // the last row may start below the area. Points are yielded lazily as the caller draws
            // them.
            for (float y = 0; y < height + stepY; y += stepY)
            {
                for (float x = 0; x < width; x += stepX)
                {
                    yield return new PointF(x, y);
                }
            }
        }
    }
}
