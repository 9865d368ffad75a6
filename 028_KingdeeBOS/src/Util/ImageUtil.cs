/*
 * Turns image files into Base64 text and shrinks images. The string overload of CompressImage
 * decodes Base64, passes the bytes to the byte[] overload, then encodes the result again. The
 * byte[] overload returns data already within the size limit untouched. Otherwise it picks a
 * target size from the compression type and the side limits, redraws the image on a white canvas
 * with bicubic interpolation, and always writes JPEG. GetBase64Img maps a site-relative path
 * through the request's server and reads that file through ImageFileToBase64.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 图片工具
    /// </summary>
    public static class ImageUtil
    {
        /// <summary>
        /// 图片文件内容的Base64文本；文件不存在时为空串
        /// </summary>
        public static string ImageFileToBase64(string filePath)
        {
            // A missing path or file gives an empty string rather than an exception; a file that
            // exists but can't be read still throws from File.ReadAllBytes.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return string.Empty;
            }
            return Convert.ToBase64String(File.ReadAllBytes(filePath));
        }

        /// <summary>
        /// 站点相对路径下图片的Base64文本（经请求的 Server.MapPath）；没有请求或文件时为空串
        /// </summary>
        public static string GetBase64Img(HttpContext context, string path)
        {
            if (context == null || context.Server == null || string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return ImageFileToBase64(context.Server.MapPath(path));
        }

        /// <summary>
        /// 是否为带 html 头部的 Base64 图片（data:image/...;base64,...）
        /// </summary>
        public static bool IsHtmlBase64Image(this string text)
        {
            // Both checks ignore case, so "DATA:IMAGE/PNG;BASE64," also counts; the text after the
            // marker is not checked.
            return !string.IsNullOrEmpty(text) && text.StartsWith("data:image/", StringComparison.OrdinalIgnoreCase)
                && text.IndexOf(";base64,", StringComparison.OrdinalIgnoreCase) > 0;
        }

        /// <summary>
        /// 压缩 Base64 图片（见 byte[] 的重载）；空串原样返回
        /// </summary>
        public static string CompressImage(this string base64, int width, int height, CompressImageType type, int quality, int minSizeKb)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return base64;
            }
            // The input must be bare Base64 with no "data:image/...;base64," prefix, or
            // Convert.FromBase64String throws FormatException; keepRatio and enlarge take their
            // defaults here.
            byte[] data = CompressImage(Convert.FromBase64String(base64), width, height, type, quality, minSizeKb);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// 压缩图片：an image of at most minSizeKb kilobytes is returned as it is; otherwise it is scaled (W: to width,
        /// H: to height, WH/All/Auto: to width and height, a side given as 0 following the image's ratio when keepRatio,
        /// Quality: size kept) — never enlarged unless enlarge — and written as JPEG at the quality (1-100).
        /// </summary>
        public static byte[] CompressImage(this byte[] data, int width, int height, CompressImageType type, int quality, int minSizeKb, bool keepRatio = true, bool enlarge = false)
        {
            // A negative minSizeKb counts as 0; with minSizeKb 200, a 150 000-byte image is
            // returned untouched because 150 000 <= 204 800.
            if (data == null || data.Length == 0 || data.Length <= Math.Max(0, minSizeKb) * 1024)
            {
                return data;
            }
            using (MemoryStream input = new MemoryStream(data))
            using (Image image = Image.FromStream(input))
            {
                int w = image.Width;
                int h = image.Height;
                if (type != CompressImageType.Quality)
                {
                    // For Quality the pixel size is left as is. H ignores width and W ignores
                    // height by zeroing them; the other types use both limits.
                    int wantW = type == CompressImageType.H ? 0 : width;
                    int wantH = type == CompressImageType.W ? 0 : height;
                    if (wantW > 0 && wantH > 0 && !keepRatio)
                    {
                        w = wantW;
                        h = wantH;
                    }
                    else if (wantW > 0 && (wantH <= 0 || (double)wantW / image.Width <= (double)wantH / image.Height))
                    {
                        // When both limits are set, the smaller scale wins so the image fits the
                        // box: 4000x3000 with 800x800 gives 800/4000=0.2 against 800/3000≈0.27, so
                        // the result is 800 x round(3000*0.2)=600.
                        w = wantW;
                        h = Math.Max(1, (int)Math.Round(image.Height * (double)wantW / image.Width));
                    }
                    else if (wantH > 0)
                    {
                        h = wantH;
                        // A height-only case such as H with 300 on 1200x900 gives width
                        // round(1200*300/900)=400; Math.Max(1, …) stops a thin image's side from
                        // rounding to 0.
                        w = Math.Max(1, (int)Math.Round(image.Width * (double)wantH / image.Height));
                    }
                    // With no positive limit, w and h stay at the original size. On a 600x400
                    // image with width 800, the computed 800x533 falls back to 600x400.
                    if (!enlarge && (w > image.Width || h > image.Height))
                    {
                        w = image.Width;
                        h = image.Height;
                    }
                }
                using (Bitmap target = new Bitmap(w, h))
                using (MemoryStream output = new MemoryStream())
                {
                    using (Graphics g = Graphics.FromImage(target))
                    {
                        // The white fill shows through transparent areas, since JPEG has no alpha
                        // channel.
                        g.Clear(Color.White);
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(image, 0, 0, w, h);
                    }
                    ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    using (EncoderParameters parameters = new EncoderParameters(1))
                    {
                        // Quality is clamped to 1..100, so 0 becomes 1 and 150 becomes 100.
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Min(100, Math.Max(1, quality)));
                        target.Save(output, jpeg, parameters);
                    }
                    // The JPEG bytes are returned without any size comparison against the input
                    // data.
                    return output.ToArray();
                }
            }
        }
    }
}
