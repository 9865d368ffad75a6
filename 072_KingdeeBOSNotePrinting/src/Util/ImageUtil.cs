/*
 * Prepares bitmaps for drawing into print elements: it aligns, tiles, zooms, scales by percentage,
 * rotates, fades, merges and crops images, and encodes them to streams or byte arrays. Each
 * ImageDrawInfo builder renders a new bitmap and pairs it with a rectangle at the origin that
 * covers all of it, so the caller can draw the result as it is. The percent builder chains zooming
 * and alignment, and the merge builder reuses the tiling routine. Most methods return a new bitmap
 * that the caller must dispose. GetRotateBitmap can return its input unchanged, and
 * GetMergePicture changes the resolution of the bitmaps it is given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Kingdee.BOS.NotePrinting.Util
{
    internal static class ImageUtil
    {
        /// <summary>
        /// Draws the source unscaled onto a canvas of the target size at the offset set by the
        /// alignments. For example, a 50x40 source centred on 200x100 lands at (75, 30). A source
        /// larger than the target gets a negative offset, and the part outside the canvas is
        /// clipped.
        /// </summary>
        internal static ImageDrawInfo GetAlignmentDrawInfo(
        Bitmap srcBitmap, SizeF tgtSize, HorizontalAlignment horiAlig,
            VerticalAlignment vertAlig)
        {
            float x;
            switch (horiAlig)
            {
                case HorizontalAlignment.Center:
                    x = ((tgtSize.Width - srcBitmap.Width) / 2.0f);
                    break;
                case HorizontalAlignment.Right:
                    x = tgtSize.Width - srcBitmap.Width;
                    break;
                // Left, and any other value, puts the source against the left edge.
                default:
                    x = 0f;
                    break;
            }

            float y;
            switch (vertAlig)
            {
                case VerticalAlignment.Center:
                    y = ((tgtSize.Height - srcBitmap.Height) / 2.0f);
                    break;
                case VerticalAlignment.Bottom:
                    y = tgtSize.Height - srcBitmap.Height;
                    break;
                // Top, and any other value, puts the source against the top edge.
                default:
                    y = 0f;
                    break;
            }

            // The target size is truncated to whole pixels, so 200.9 gives a 200-pixel canvas.
            var bitmap = new Bitmap((int)tgtSize.Width, (int)tgtSize.Height);
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
                g.DrawImage(srcBitmap, x, y);

            return new ImageDrawInfo
            {
                RectangleF = new RectangleF(0, 0, bitmap.Width, bitmap.Height),
                Bitmap = bitmap
            };
        }

        /// <summary>
        /// Tiles the source across a canvas of the target size, with gaps of distanceX and
        /// distanceY between copies. For example, a 100x50 source on 250x120 with gaps of 10 steps
        /// 110 across and 60 down. Copies go at x 0, 110 and 220 in rows at y 0 and 60, and the
        /// edge copies are clipped.
        /// </summary>
        internal static Bitmap GetMergeImage(Bitmap srcBitmap, SizeF tgtSize,
            float distanceX, float distanceY)
        {
            // Convert.ToInt32 rounds the target size (to even on .5), whereas the alignment canvas
            // truncates it.
            var bitmap = new Bitmap(Convert.ToInt32(tgtSize.Width),
                Convert.ToInt32(tgtSize.Height));
            float x = 0;
            float y = 0;
            float distanceXFix = srcBitmap.Width + distanceX;
            float distanceYFix = srcBitmap.Height + distanceY;

            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                while (y < bitmap.Height)
                {
                    g.DrawImage(srcBitmap, x, y);
                    x += distanceXFix;
                    // A row ends once the next copy would start at or past the right edge; x then
                    // wraps to 0 and y moves down one step.
                    if (x >= bitmap.Width)
                    {
                        x = 0;
                        y += distanceYFix;
                    }
                }
            }
            return bitmap;
        }

        internal static ImageDrawInfo GetMergeDrawInfo(Bitmap srcBitmap, SizeF tgtSize,
            float distanceX, float distanceY)
        {
            var bitmap = GetMergeImage(srcBitmap, tgtSize, distanceX, distanceY);
            return new ImageDrawInfo
            {
                Bitmap = bitmap,
                RectangleF = new RectangleF(0, 0, bitmap.Width, bitmap.Height)
            };
        }

        /// <summary>
        /// Bit 1 of option turns merging on; without it the first non-null bitmap is returned as it
        /// is. When merging, bit 2 lays the images side by side instead of stacking them. Bits 4
        /// and 8 choose the alignment (see the merge helpers). Null entries are skipped throughout.
        /// </summary>
        internal static Bitmap GetMergePicture(List<Bitmap> srcBitmapList, int option)
        {
            if (srcBitmapList == null || !srcBitmapList.Any())
                return null;

            bool IsDealMultiSigPicture = (option & 1) == 1;
            if (!IsDealMultiSigPicture)
            {
                foreach (var img in srcBitmapList)
                {
                    if (img != null)
                        return img;
                }
                return null;
            }
            foreach (var img in srcBitmapList)
            {
                if (img == null) continue;
                // This changes the caller's bitmaps. The resolution matters because the
                // DrawImage(Image, Point) calls in the helpers size each image by its resolution.
                img.SetResolution(96, 96);
            }
            bool IsPortrait = (option & 2) == 2;

            // With bit 2 set, the widths are summed (GetMergePictureLandscape); otherwise the
            // heights are summed.
            return IsPortrait ? GetMergePictureLandscape(srcBitmapList, option) :
                GetMergePicturePortrait(srcBitmapList, option);
        }

        //拼接竖图（高度叠加）
        private static Bitmap GetMergePicturePortrait(List<Bitmap> srcBitmapList, int option)
        {
            int totalHeight = 0; //总高度
            int maxWidth = 0; //最大宽度
            foreach (var img in srcBitmapList)
            {
                if (img == null) continue;
                totalHeight += img.Height;
                maxWidth = Math.Max(maxWidth, img.Width);
            }

            // Horizontal alignment for each image within the widest one: 0 is left, 1 is centre, 2
            // is right, and 3 falls back to left. For example, with option 5 and images of 100x20
            // and 60x30, the canvas is 100x50; the first image goes at (0,0) and the second at
            // (20,20).
            int type = (option & 12) >> 2;  //横向图片对齐方式
            Func<Bitmap, int> getX = (img) =>
            {
                int x;
                switch (type)
                {
                    case 0://靠左
                        x = 0;
                        break;
                    case 1://居中
                        x = (maxWidth - img.Width) / 2;
                        break;
                    case 2://靠右
                        x = maxWidth - img.Width;
                        break;
                    default:
                        x = 0;
                        break;
                }
                return x;
            };

            var target = new Bitmap(maxWidth, totalHeight);
            using (var g = System.Drawing.Graphics.FromImage(target))
            {
                int endY = 0;
                foreach (var img in srcBitmapList)
                {
                    if (img == null) continue;

                    // The position uses endY before it moves down, so each image starts where the
                    // previous one ended.
                    var destPos = new Point(getX(img), endY);

                    endY += img.Height;

                    g.DrawImage(img, destPos);
                }
            }

            return target;
        }

        //拼接横图（宽度叠加）
        private static Bitmap GetMergePictureLandscape(List<Bitmap> srcBitmapList, int option)
        {
            // Same layout turned sideways: the canvas is the summed width by the largest height,
            // and bits 4 and 8 give top, centre or bottom. For example, with option 11 and images
            // of 50x40 and 30x10, the canvas is 80x40 and the second image sits at (50,30).
            int maxHeight = 0;
            int totalWidth = 0;
            foreach (var img in srcBitmapList)
            {
                if (img == null) continue;
                maxHeight = Math.Max(img.Height, maxHeight);
                totalWidth += img.Width;
            }

            int type = (option & 12) >> 2;  //竖向图片对齐方式
            Func<Bitmap, int> getY = (img) =>
            {
                int y;
                switch (type)
                {
                    case 0://偏上
                        y = 0;
                        break;
                    case 1://居中
                        y = (maxHeight - img.Height) / 2;
                        break;
                    case 2://偏下
                        y = (maxHeight - img.Height);
                        break;
                    default:
                        y = 0;
                        break;
                }
                return y;
            };

            var target = new Bitmap(totalWidth, maxHeight);
            using (var g = System.Drawing.Graphics.FromImage(target))
            {
                g.Clear(Color.Transparent);
                int endX = 0;
                foreach (var img in srcBitmapList)
                {
                    if (img == null) continue;
                    // The x position is read before endX moves on, so the images butt together
                    // with no gap.
                    var destPos = new Point(endX, getY(img));

                    endX += img.Width;

                    g.DrawImage(img, destPos);
                }

            }

            return target;
        }

        /// <summary>
        /// Resizes the source to the largest size that fits the target and keeps its aspect ratio;
        /// smaller images are enlarged. For example, 400x200 into 200x200 takes the first branch
        /// and gives 200x100.
        /// </summary>
        internal static Bitmap GetZoomImage(Bitmap srcBitmap, SizeF tgtSize)
        {
            float width;
            float height;
            if (srcBitmap.Width > tgtSize.Width
            && srcBitmap.Height <= tgtSize.Height)
            {
                width = tgtSize.Width;
                height = width * srcBitmap.Height / srcBitmap.Width;
            }
            else if (srcBitmap.Width <= tgtSize.Width
                && srcBitmap.Height > tgtSize.Height)
            {
                height = tgtSize.Height;
                width = height * srcBitmap.Width / srcBitmap.Height;
            }
            else
            {
                // Here both sides are too large or both fit. The image is fitted to the width
                // first and then to the height if it is still too tall. For example, 100x50 into
                // 300x300 gives 300x150.
                width = tgtSize.Width;
                height = width * srcBitmap.Height / srcBitmap.Width;
                if (height > tgtSize.Height)
                {
                    height = tgtSize.Height;
                    width = height * srcBitmap.Width / srcBitmap.Height;
                }
            }
            // The fractional size is truncated, so the result can be up to one pixel smaller than
            // the exact fit.
            return new Bitmap(srcBitmap, (int)width, (int)height);
        }

        internal static ImageDrawInfo GetAutoFillZoomDrawInfo(
        Bitmap srcBitmap, SizeF tgtSize)
        {
            Bitmap bitmap = GetZoomImage(srcBitmap, tgtSize);
            var imageDrawInfo = new ImageDrawInfo
            {
                Bitmap = bitmap,
                RectangleF = new RectangleF(0, 0, bitmap.Width, bitmap.Height)
            };

            return imageDrawInfo;
        }

        /// <summary>
        /// precent is a factor, so 0.5 halves the image. A 200x100 source at 0.5 becomes 100x50; if
        /// that fits a 300x300 target, it is centred at (100,125). If it does not fit, the image is
        /// zoomed to fill the target.
        /// </summary>
        internal static ImageDrawInfo GetPrecentFillDrawInfo(
        Bitmap srcBitmap, SizeF tgtSize, float precent)
        {
            SizeF bitmapSize = new SizeF
            {
                Height = srcBitmap.Height * precent,
                Width = srcBitmap.Width * precent
            };

            if (bitmapSize.Width <= tgtSize.Width
                && bitmapSize.Height <= tgtSize.Height)
            {
                // The intermediate zoomed bitmap can be disposed here because GetAlignmentDrawInfo
                // copies its pixels onto a new canvas.
                using (Bitmap imageBitmap = GetZoomImage(srcBitmap, bitmapSize))
                    return GetAlignmentDrawInfo(imageBitmap, tgtSize, HorizontalAlignment.Center, VerticalAlignment.Center);
            }
            else
                return GetAutoFillZoomDrawInfo(srcBitmap, tgtSize);
        }

        /// <summary>
        /// Returns the bounding box of a width x height rectangle rotated by the angle in degrees.
        /// For example, 100x50 at 90 gives 50x100, and at 45 it gives 106x106.
        /// </summary>
        internal static Size GetRotateSize(int width, int height, int angle)
        {
            // A zero angle, or any angle whose magnitude is 360 or more, is treated as no
            // rotation.
            if (angle <= -360 || angle >= 360 || angle == 0)
                return new Size(width, height);

            double radian = angle * (Math.PI) / 180;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            var newWidth = width;
            var newHeight = height;
            // Each corner projection is taken with both signs, so the box is correct for any
            // quadrant; the cast truncates the result.
            var newWidthFix = (int)Math.Max(Math.Abs(newWidth * cos - newHeight * sin),
                     Math.Abs(newWidth * cos + newHeight * sin));
            var newHeightFix = (int)Math.Max(Math.Abs(newWidth * sin - newHeight * cos),
                     Math.Abs(newWidth * sin + newHeight * cos));
            return new Size(newWidthFix, newHeightFix);
        }

        /// <summary>
        /// Rotates the source about its centre onto a canvas sized like GetRotateSize. When the
        /// angle means no rotation, the source itself is returned, not a copy, so the caller must
        /// not dispose both.
        /// </summary>
        internal static Bitmap GetRotateBitmap(Bitmap srcBitmap, int angle)
        {
            var sangle = angle;
            if (sangle <= -360 || sangle >= 360 || sangle == 0)
                return srcBitmap;

            double radian = sangle * (Math.PI) / 180;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);

            var newWidth = srcBitmap.Width;
            var newHeight = srcBitmap.Height;
            var newWidthFix = (int)Math.Max(Math.Abs(newWidth * cos - newHeight * sin),
                Math.Abs(newWidth * cos + newHeight * sin));
            var newHeightFix = (int)Math.Max(Math.Abs(newWidth * sin - newHeight * cos),
                     Math.Abs(newWidth * sin + newHeight * cos));

            var bitmap = new Bitmap(newWidthFix, newHeightFix);
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // Centres the original-sized rectangle on the larger canvas; odd differences lose
                // half a pixel to integer division.
                var destPos = new Point((newWidthFix - newWidth) / 2,
                    (newHeightFix - newHeight) / 2);
                var destRect = new Rectangle(destPos.X, destPos.Y, newWidth, newHeight);

                Point origin = new Point(destRect.X + (destRect.Width / 2), destRect.Y + (destRect.Height / 2));
                g.TranslateTransform(origin.X, origin.Y);
                // GDI+ turns positive angles clockwise, so 360 - angle turns the image
                // counter-clockwise by the angle.
                g.RotateTransform((float)360 - angle);
                g.TranslateTransform(-origin.X, -origin.Y);
                g.DrawImage(srcBitmap, destRect);
                g.ResetTransform();
            }

            return bitmap;
        }

        /// <summary>
        /// Returns a copy whose alpha channel is multiplied by opacity; colour channels are
        /// unchanged. For example, at 0.5 an opaque pixel ends up with alpha of about 128. The
        /// source bitmap is left as it is.
        /// </summary>
        internal static Bitmap SetOpacty(Bitmap bitmap, float opacity)
        {
            float[][] nArray = {
          new float[]{1, 0, 0, 0, 0},
          new float[]{0, 1, 0, 0, 0},
          new float[]{0, 0, 1, 0, 0},
          new float[]{0, 0, 0, opacity, 0},
          new float[]{0, 0, 0, 0, 1}
        };
            using (var imgattr = new ImageAttributes())
            {
                var colorMatrix = new ColorMatrix(nArray);
                imgattr.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                var target = new Bitmap(bitmap.Width, bitmap.Height);
                using (var g = System.Drawing.Graphics.FromImage(target))
                    g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, System.Drawing.GraphicsUnit.Pixel, imgattr);

                return target;
            }
        }

        /// <summary>
        /// 按指定质量将图像编码为内存流
        /// </summary>
        public static Stream GetImageStream(Image image, long quality, bool disposeImage)
        {
            if (image == null)
                return null;
            // Encodes a copy, so the original can still be disposed after saving when disposeImage
            // is set.
            Bitmap bitmap = new Bitmap(image);
            try
            {
                // The codec is chosen by the original image's RawFormat, not by the copy's.
                ImageCodecInfo imageCodecInfoFromImageContentType = GetImageCodecInfo(image.RawFormat);
                System.Drawing.Imaging.Encoder quality1 = System.Drawing.Imaging.Encoder.Quality;
                EncoderParameters encoderParameters = new EncoderParameters(1);
                try
                {
                    EncoderParameter encoderParameter = new EncoderParameter(quality1, quality);
                    try
                    {
                        encoderParameters.Param[0] = encoderParameter;
                        MemoryStream memoryStream = new MemoryStream();
                        bitmap.Save((Stream)memoryStream, imageCodecInfoFromImageContentType, encoderParameters);
                        // The image is disposed only after the encode succeeds; if an exception is
                        // thrown, the caller keeps ownership.
                        if (disposeImage && image != null)
                        {
                            image.Dispose();
                            image = null;
                        }
                        return (Stream)memoryStream;
                    }
                    finally
                    {
                        encoderParameter?.Dispose();
                    }
                }
                finally
                {
                    encoderParameters?.Dispose();
                }
            }
            finally
            {
                bitmap?.Dispose();
            }
        }

        public static byte[] GetImageBytes(Image image, long quality, bool disposeImage)
        {
            if (image == null)
                return null;


            MemoryStream memoryStream = null;
            byte[] result;
            try
            {
                memoryStream = (GetImageStream(image, quality, disposeImage) as MemoryStream);
                if (memoryStream == null)
                {
                    result = null;
                }
                else
                {
                    // ToArray copies the whole buffer, so the stream can be disposed afterwards.
                    result = memoryStream.ToArray();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                memoryStream?.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Finds the codec whose FormatID matches the image format's Guid. Formats with no match,
        /// such as an image created in memory, fall back to a fixed entry of the list.
        /// </summary>
        private static ImageCodecInfo GetImageCodecInfo(ImageFormat format)
        {
            ImageCodecInfo[] imageDecoders = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo imageCodecInfo in imageDecoders)
            {
                if (imageCodecInfo.FormatID == format.Guid)
                {
                    return imageCodecInfo;
                }
            }
            return imageDecoders[6];
        }

        /// <summary>
        /// Copies the given region of the image (pixel coordinates, clipped to the image) into a
        /// new bitmap of the region's size; the caller owns the result.
        /// </summary>
        internal static Image CropImage(Image image, Rectangle region)
        {
            // For example, on a 100x100 image the region (80,80,50,50) is clipped to
            // (80,80,20,20), which gives a 20x20 result.
            Rectangle rect = Rectangle.Intersect(region, new Rectangle(0, 0, image.Width, image.Height));
            // An empty intersection still yields a valid 1x1 bitmap, because zero-sized bitmaps
            // cannot be created.
            Bitmap result = new Bitmap(Math.Max(1, rect.Width), Math.Max(1, rect.Height));
            result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(image, new Rectangle(0, 0, rect.Width, rect.Height), rect, GraphicsUnit.Pixel);
            }
            return result;
        }
    }
}
