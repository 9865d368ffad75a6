/*
 * Creates a thumbnail of an image file by scaling its larger side down to a maximum size while
 * keeping the aspect ratio. The two shorter Convert overloads only fill in defaults ("100*100" and
 * discarded dimension outputs) and forward to the full overload. That overload parses the
 * requested size, reports the source dimensions and writes the scaled image to the target path.
 * Failures are logged, not thrown, so a caller gets no exception.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Kingdee.BOS.FileServer.Core.Utils
{
    /// <summary>
    /// 图片压缩类
    /// </summary>
    public static class ResizePicture
    {
        /*缩略图宽 单位像素*/
        private const int NailSizeMaxWidth = 100;

        /*缩略图高 单位像素*/
        private const int NailSizeMaxHeight = 100;

        /// <summary>
        /// 转换为发布缩略图
        /// </summary>
        /// <param name="sourcePath">原图路径</param>
        /// <param name="targetPath">压缩后的图片放置路径</param>
        public static void Convert(string sourcePath, string targetPath)
        {
            string nailSize = "100*100";
            ResizePicture.Convert(sourcePath, targetPath, ref nailSize);
        }

        /// <summary>
        /// 转换为发布缩略图
        /// </summary>
        /// <param name="sourcePath">原图路径</param>
        /// <param name="targetPath">压缩后的图片放置路径</param>
        public static void Convert(string sourcePath, string targetPath, ref string nailsize)
        {
            int imgWidth, imgHeight;
            ResizePicture.Convert(sourcePath, targetPath, ref nailsize, out imgWidth, out imgHeight);
        }

        /// <summary>
        /// 转换为发布缩略图
        /// </summary>
        /// <param name="sourcePath">原图路径</param>
        /// <param name="targetPath">压缩后的图片放置路径</param>
        /// <param name="nailsize">[in/out] 需要生成缩略图的大小。格式："宽*高"。 </param>
        /// <param name="imgWidth">[out] 放回原图宽度</param>
        /// <param name="imgHeight">[out] 返回原图高度</param>
        public static void Convert(string sourcePath, string targetPath, ref string nailsize, out int imgWidth, out int imgHeight)
        {
            // The outputs stay 0 when the source file is missing or an error occurs before the
            // image is loaded.
            imgWidth = imgHeight = 0;

            try
            {
                int imgMaxWidth = ResizePicture.NailSizeMaxWidth;
                int imgMaxHeight = ResizePicture.NailSizeMaxHeight;
                if (!File.Exists(sourcePath))
                {
                    return;
                }

                // A blank size keeps the 100 by 100 defaults, and so does a string that does not
                // split into exactly two parts on '*'.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(nailsize))
                {
                    string[] arrSize = nailsize.Split('*');
                    // int.TryParse sets its out value to 0 on failure, so each dimension is reset
                    // to its default afterwards; for "200*abc" the limits become 200 and 100, and
                    // nailsize is rewritten to "200*100".
                    if (arrSize.Length == 2 && !int.TryParse(arrSize[0], out imgMaxWidth))
                    {
                        imgMaxWidth = ResizePicture.NailSizeMaxWidth;
                    }
                    if (arrSize.Length == 2 && !int.TryParse(arrSize[1], out imgMaxHeight))
                    {
                        imgMaxHeight = ResizePicture.NailSizeMaxHeight;
                    }
                }

                //对大小进行格式修正
                nailsize = imgMaxWidth + "*" + imgMaxHeight;
                using (Image image = Image.FromFile(sourcePath))
                {
                    imgWidth = image.Width;
                    imgHeight = image.Height;
                    // Only the longer side is compared with its own limit: a square or landscape
                    // image is scaled when its width exceeds the maximum width, for example 400 by
                    // 300 with limit 100 becomes 100 by 75.
                    if (imgWidth >= imgHeight && imgWidth > imgMaxWidth)
                    {
                        int thumbWidth = imgMaxWidth;
                        // Multiplying in long avoids int overflow for large images, and Math.Max
                        // keeps at least one pixel for very thin ones.
                        int thumbheight = Math.Max(1, (int)((long)imgHeight * thumbWidth / imgWidth));

                        // The Bitmap constructor already scales the source; the Graphics settings
                        // then redraw it over the whole bitmap with high-quality interpolation
                        // before saving.
                        using (Bitmap bm = new Bitmap(image, thumbWidth, thumbheight))
                        {
                            //新建一个画板
                            using (Graphics graphics = Graphics.FromImage(bm))
                            {
                                // 插值算法的质量
                                graphics.SmoothingMode = SmoothingMode.HighQuality;
                                graphics.CompositingQuality = CompositingQuality.HighQuality;
                                graphics.InterpolationMode = InterpolationMode.High;
                                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                Rectangle re = new Rectangle(0, 0, thumbWidth, thumbheight);
                                graphics.DrawImage(image, re, 0, 0, imgWidth, imgHeight, GraphicsUnit.Pixel);
                                bm.Save(targetPath);
                            }
                        }
                    }
                    else if (imgWidth < imgHeight && imgHeight > imgMaxHeight)
                    {
                        int thumbheight = imgMaxHeight;
                        int thumbWidth = Math.Max(1, (int)((long)imgWidth * thumbheight / imgHeight));
                        using (Bitmap bm = new Bitmap(image, thumbWidth, thumbheight))
                        {
                            //新建一个画板
                            using (Graphics graphics = Graphics.FromImage(bm))
                            {
                                // 插值算法的质量
                                graphics.SmoothingMode = SmoothingMode.HighQuality;
                                graphics.CompositingQuality = CompositingQuality.HighQuality;
                                graphics.InterpolationMode = InterpolationMode.High;
                                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                Rectangle re = new Rectangle(0, 0, thumbWidth, thumbheight);
                                graphics.DrawImage(image, re, 0, 0, imgWidth, imgHeight, GraphicsUnit.Pixel);
                                bm.Save(targetPath);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Any failure, including an unreadable image or an unwritable target, ends here
                // and is only logged.
                Logger.Error("BOS", "图片压缩失败，原图路径为：" + sourcePath, error);
            }
        }
    }
}
