/*
 * Builds a watermark bitmap, and the rectangle to draw it in, for an area of RectangleWidth by
 * RectangleHeight. CreateWaterMark picks a generator from the option: text first, then a source
 * image. It asks that generator for a bitmap through GenerateWaterMark. It then uses
 * RectangleDrawOption to turn the bitmap into an ImageDrawInfo, mostly through ImageUtil. Each
 * nested DirectWaterMark subclass keeps one shared Impl instance, built in its static constructor.
 * The text generators draw with GDI+: they move the origin to the area's center, rotate, and then
 * render the text.
 */
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Util
{
    internal class WaterMarkUtil
    {
        /// <summary>
        /// Returns null when option is null, or when it has neither a non-empty Text nor a
        /// SrcImage. Otherwise the generator's bitmap is the one placed in the returned
        /// ImageDrawInfo.
        /// </summary>
        public static ImageDrawInfo CreateWaterMark(WaterMarkOption option)
        {
            if (option == null)
            {
                return null;
            }
            DirectWaterMark directWaterMark = null;
            // Text is checked before SrcImage, so an option that carries both gives a text
            // watermark and the image is not used.
            if (!string.IsNullOrEmpty(option.Text))
            {
                directWaterMark = WaterMarkUtil.MultiRotateTextWaterMark.Impl;
            }
            else if (option.SrcImage != null)
            {
                // For an image watermark, the bitmap that comes back is option.SrcImage itself,
                // not a copy.
                directWaterMark = WaterMarkUtil.ImageWaterMark.Impl;
            }
            if (directWaterMark == null)
            {
                return null;
            }
            Bitmap bitmap = directWaterMark.GenerateWaterMark(option);
            // The area size is built from the integer rectangle fields and is passed to every
            // ImageUtil layout call below.
            SizeF size = new SizeF(option.RectangleWidth, option.RectangleHeight);
            ImageDrawInfo result = null;
            // An enum value that is not listed here leaves result null, so null is returned even
            // though a bitmap was produced.
            switch (option.RectangleDrawOption)
            {
                // The bitmap gets a rectangle at the origin that covers the whole area; for
                // example, a 600 by 400 area gives (0, 0, 600, 400).
                case RectangleDrawOption.None:
                    result = new ImageDrawInfo
                    {
                        Bitmap = bitmap,
                        RectangleF = new RectangleF((float)0, (float)0, (float)option.RectangleWidth, (float)option.RectangleHeight)
                    };
                    break;
                case RectangleDrawOption.Normal:
                    // Places one copy, using the option's horizontal and vertical alignment within
                    // the area.
                    result = ImageUtil.GetAlignmentDrawInfo(bitmap, size, option.HorizontalAlignment, option.VerticalAlignment);
                    break;
                case RectangleDrawOption.SelfMerge:
                    // Repeats the bitmap over the area; DistanceX and DistanceY are the spacing
                    // values, 132 and 90 by default.
                    result = ImageUtil.GetMergeDrawInfo(bitmap, size, option.DistanceX, option.DistanceY);
                    break;
                case RectangleDrawOption.AutoFill:
                    result = ImageUtil.GetAutoFillZoomDrawInfo(bitmap, size);
                    break;
                case RectangleDrawOption.PrecentFill:
                    // DrawPrecent is the percentage the fill is scaled by; AutoFill above takes
                    // only the bitmap and the area size.
                    result = ImageUtil.GetPrecentFillDrawInfo(bitmap, size, option.DrawPrecent);
                    break;
            }
            return result;
        }
        /// <summary>
        /// Covers the area with many copies of the text, all turned by the same angle around the
        /// area's center.
        /// </summary>
        private class MultiRotateTextWaterMark : DirectWaterMark
        {
            private static Graphics MeasureGraphics;
            private static Bitmap MeasureBitmap;
            internal static readonly WaterMarkUtil.MultiRotateTextWaterMark Impl;
            /// <summary>
            /// Runs once, before the class is first used, and creates the shared Impl together with
            /// a 1x1 measuring bitmap and its Graphics.
            /// </summary>
            static MultiRotateTextWaterMark()
            {
                WaterMarkUtil.MultiRotateTextWaterMark.MeasureBitmap = new Bitmap(1, 1);
                WaterMarkUtil.MultiRotateTextWaterMark.MeasureGraphics = Graphics.FromImage(WaterMarkUtil.MultiRotateTextWaterMark.MeasureBitmap);
                WaterMarkUtil.MultiRotateTextWaterMark.Impl = new WaterMarkUtil.MultiRotateTextWaterMark();
            }
            /// <summary>
            /// The area-sized transparent bitmap only supplies a Graphics for measuring, and both
            /// are disposed on return. The caller gets what ImageUtil.SetOpacty returns for the
            /// tiled text at option.Opacity.
            /// </summary>
            internal override Bitmap GenerateWaterMark(WaterMarkOption option)
            {
                using (Bitmap bitmap = new Bitmap(option.RectangleWidth, option.RectangleHeight))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.Clear(Color.Transparent);
                        using (Bitmap textBitmap = WaterMarkUtil.MultiRotateTextWaterMark.CreateWatermarkText(graphics, option))
                        {
                            return ImageUtil.SetOpacty(textBitmap, option.Opacity);
                        }
                    }
                }
            }
            /// <summary>
            /// Draws option.Text in opaque black at each lattice point, on a new 32-bit ARGB bitmap
            /// the size of the area. gSrcCanvas is used only to measure the text. The caller owns
            /// the returned bitmap.
            /// </summary>
            private static Bitmap CreateWatermarkText(Graphics gSrcCanvas, WaterMarkOption option)
            {
                Font font = option.Font;
                SizeF textSize = gSrcCanvas.MeasureString(option.Text, font);
                List<PointF> allDrawPointUsePrecent = WaterMarkUtil.MultiRotateTextWaterMark.GetAllDrawPointUsePrecent(gSrcCanvas, option);
                Bitmap bitmap = new Bitmap(option.RectangleWidth, option.RectangleHeight, PixelFormat.Format32bppArgb);
                Color textColor = Color.FromArgb(255, Color.Black);
                using (Brush brush = new SolidBrush(textColor))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        // The order matters. Moving the origin to the center, rotating, and then
                        // shifting back by half the text size makes a string drawn at lattice
                        // point P centered on P in the rotated frame. For a 600x400 area the
                        // origin goes to (300, 200).
                        graphics.TranslateTransform((float)(option.RectangleWidth / 2), (float)(option.RectangleHeight / 2));
                        // The angle is WaterMarkConfig.Angle truncated to an int, so 30 gives -30.
                        // GDI+ y grows downward, so a negative angle turns the text
                        // counter-clockwise on screen.
                        graphics.RotateTransform(-(float)((int)WaterMarkConfig.Angle));
                        graphics.TranslateTransform(-textSize.Width / 2f, -textSize.Height / 2f);
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        foreach (PointF current in allDrawPointUsePrecent)
                        {
                            PointF pointF = current;
                            StringFormat defaultCopy = StringFormatUtils.GetDefaultCopy();
                            graphics.DrawString(option.Text, font, brush, pointF.X, pointF.Y, defaultCopy);
                        }
                        graphics.Save();
                    }
                }
                return bitmap;
            }
            /// <summary>
            /// Walks the same lattice as GetAllDrawPointUsePrecent, but with separate X and Y
            /// spacing from the option. Spacing smaller than the WaterMarkConfig defaults (132 and
            /// 90) is raised to those defaults.
            /// </summary>
            private static List<PointF> GetAllDrawPoint(Graphics gSrcCanvas, WaterMarkOption option)
            {
                float distanceX = (option.DistanceX < WaterMarkConfig.DistanceX) ? WaterMarkConfig.DistanceX : option.DistanceX;
                float distanceY = (option.DistanceY < WaterMarkConfig.DistanceY) ? WaterMarkConfig.DistanceY : option.DistanceY;
                HashSet<PointF> hashSet = new HashSet<PointF>();
                Queue<PointF> queue = new Queue<PointF>();
                queue.Enqueue(new PointF((float)0, (float)0));
                while (queue.Any<PointF>())
                {
                    PointF pointF = queue.Dequeue();
                    if (!hashSet.Contains(pointF))
                    {
                        if (pointF.X > (float)(-(float)option.RectangleWidth) && pointF.X < (float)option.RectangleWidth)
                        {
                            if (pointF.Y > (float)(-(float)option.RectangleHeight) && pointF.Y < (float)option.RectangleHeight)
                            {
                                hashSet.Add(pointF);
                                queue.Enqueue(new PointF(pointF.X - distanceX, pointF.Y - distanceY));
                                queue.Enqueue(new PointF(pointF.X - distanceX, pointF.Y + distanceY));
                                queue.Enqueue(new PointF(pointF.X + distanceX, pointF.Y - distanceY));
                                queue.Enqueue(new PointF(pointF.X + distanceX, pointF.Y + distanceY));
                            }
                        }
                    }
                }
                return hashSet.ToList<PointF>();
            }
            /// <summary>
            /// Walks breadth-first from (0, 0) in diagonal steps of (±step, ±step). Each point is
            /// (a*step, b*step), where a and b are both even or both odd.
            /// </summary>
            private static List<PointF> GetAllDrawPointUsePrecent(Graphics gSrcCanvas, WaterMarkOption option)
            {
                Font font = option.Font;
                SizeF sizeF = gSrcCanvas.MeasureString(option.Text, font);
                // step is the text's diagonal times WaterMarkConfig.Precent, rounded. Text
                // measuring 100 by 20 gives sqrt(10400) ≈ 101.98, and times 1.2 that is ≈ 122.4,
                // so step is 122. A whole-number step keeps the float coordinates exact, so
                // HashSet lookups match.
                int step = (int)Math.Round(Math.Sqrt(Math.Pow((double)sizeF.Width, 2.0) + Math.Pow((double)sizeF.Height, 2.0)) * (double)WaterMarkConfig.Precent);
                HashSet<PointF> hashSet = new HashSet<PointF>();
                Queue<PointF> queue = new Queue<PointF>();
                queue.Enqueue(new PointF((float)0, (float)0));
                while (queue.Any<PointF>())
                {
                    PointF pointF = queue.Dequeue();
                    // A point can be queued by up to four neighbours. Skipping points already in
                    // the set stops them from being expanded again, and that is what ends the
                    // loop.
                    if (!hashSet.Contains(pointF))
                    {
                        // Points must lie strictly inside (-W, W) by (-H, H), measured in the
                        // rotated frame whose origin is the center. With W = 600 and step 122, X
                        // runs from -488 to 488, because 610 is out of range.
                        if (pointF.X > (float)(-(float)option.RectangleWidth) && pointF.X < (float)option.RectangleWidth)
                        {
                            if (pointF.Y > (float)(-(float)option.RectangleHeight) && pointF.Y < (float)option.RectangleHeight)
                            {
                                hashSet.Add(pointF);
                                queue.Enqueue(new PointF(pointF.X - (float)step, pointF.Y - (float)step));
                                queue.Enqueue(new PointF(pointF.X - (float)step, pointF.Y + (float)step));
                                queue.Enqueue(new PointF(pointF.X + (float)step, pointF.Y - (float)step));
                                queue.Enqueue(new PointF(pointF.X + (float)step, pointF.Y + (float)step));
                            }
                        }
                    }
                }
                return hashSet.ToList<PointF>();
            }
        }
        /// <summary>
        /// Draws the text once, in the largest listed bold size that fits. The text runs along the
        /// area's rising diagonal, with a dark offset copy behind white text.
        /// </summary>
        private class SingleRotateTextWaterMark : DirectWaterMark
        {
            private static Graphics MeasureGraphics;
            private static Bitmap MeasureBitmap;
            internal static readonly WaterMarkUtil.SingleRotateTextWaterMark Impl;
            private static int[] sizes;
            static SingleRotateTextWaterMark()
            {
                // Candidate font sizes in points, from 280 down to 4 in steps of 4. The loop tries
                // them in this order.
                WaterMarkUtil.SingleRotateTextWaterMark.sizes = new int[]
                {
                    280,
                    276,
                    272,
                    268,
                    264,
                    260,
                    256,
                    252,
                    248,
                    244,
                    240,
                    236,
                    232,
                    228,
                    224,
                    220,
                    216,
                    212,
                    208,
                    204,
                    200,
                    196,
                    192,
                    188,
                    184,
                    180,
                    176,
                    172,
                    168,
                    164,
                    160,
                    156,
                    152,
                    148,
                    144,
                    140,
                    136,
                    132,
                    128,
                    124,
                    120,
                    116,
                    112,
                    108,
                    104,
                    100,
                    96,
                    92,
                    88,
                    84,
                    80,
                    76,
                    72,
                    68,
                    64,
                    60,
                    56,
                    52,
                    48,
                    44,
                    40,
                    36,
                    32,
                    28,
                    24,
                    20,
                    16,
                    12,
                    8,
                    4
                };
                WaterMarkUtil.SingleRotateTextWaterMark.MeasureBitmap = new Bitmap(1, 1);
                WaterMarkUtil.SingleRotateTextWaterMark.MeasureGraphics = Graphics.FromImage(WaterMarkUtil.SingleRotateTextWaterMark.MeasureBitmap);
                WaterMarkUtil.SingleRotateTextWaterMark.Impl = new WaterMarkUtil.SingleRotateTextWaterMark();
            }
            /// <summary>
            /// The caller gets this transparent canvas after CreateWatermarkText has painted its
            /// faded text onto it through the canvas's Graphics.
            /// </summary>
            internal override Bitmap GenerateWaterMark(WaterMarkOption option)
            {
                Bitmap bitmap = new Bitmap(option.RectangleWidth, option.RectangleHeight);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Transparent);
                    WaterMarkUtil.SingleRotateTextWaterMark.CreateWatermarkText(graphics, option);
                }
                return bitmap;
            }
            private static Bitmap CreateWatermarkText(Graphics gSrcCanvas, WaterMarkOption option)
            {
                Font font = null;
                // This is the diagonal's angle in degrees, asin(H / diagonal). For 400x300 the
                // diagonal is 500, asin(0.6) ≈ 36.87, and the rotation below truncates that to 36.
                double angle = Math.Asin((double)option.RectangleHeight / Math.Sqrt(Math.Pow((double)option.RectangleWidth, 2.0) + Math.Pow((double)option.RectangleHeight, 2.0))) / 3.1415926535897931 * 180.0;
                Bitmap result;
                try
                {
                    SizeF sizeF = default(SizeF);
                    // 0.9 means the measured text width must be no more than 90% of the diagonal
                    // length that the measurer allows.
                    WaterMarkUtil.SingleRotateTextWaterMark.RectangleMeasurer rectangleMeasurer = new WaterMarkUtil.SingleRotateTextWaterMark.RectangleMeasurer(option.RectangleWidth, option.RectangleHeight, 0.90000000000000002);
                    // The loop stops at the first size that fits, which is the largest. If none
                    // fits, it ends with the 4-point font and that font's measured size.
                    for (int i = 0; i < WaterMarkUtil.SingleRotateTextWaterMark.sizes.Length; i++)
                    {
                        font = new Font(option.Font.Name, (float)WaterMarkUtil.SingleRotateTextWaterMark.sizes[i], FontStyle.Bold);
                        sizeF = gSrcCanvas.MeasureString(option.Text, font);
                        if (rectangleMeasurer.Check(sizeF))
                        {
                            break;
                        }
                    }
                    Bitmap bitmap = new Bitmap(option.RectangleWidth, option.RectangleHeight, PixelFormat.Format32bppArgb);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        // These are the same centering transforms as in MultiRotateTextWaterMark,
                        // here using the chosen font's measured size and the diagonal angle.
                        graphics.TranslateTransform((float)(option.RectangleWidth / 2), (float)(option.RectangleHeight / 2));
                        graphics.RotateTransform(-(float)((int)angle));
                        graphics.TranslateTransform(-sizeF.Width / 2f, -sizeF.Height / 2f);
                        PointF pointF = new PointF((float)0, (float)0);
                        using (Brush brush = new SolidBrush(Color.FromArgb(255, Color.Black)))
                        {
                            // Five black copies, offset one or two pixels down and to the right,
                            // form a dark edge under the white text drawn next.
                            graphics.DrawString(option.Text, font, brush, pointF.X, pointF.Y + 1f);
                            graphics.DrawString(option.Text, font, brush, pointF.X + 1f, pointF.Y);
                            graphics.DrawString(option.Text, font, brush, pointF.X + 1f, pointF.Y + 1f);
                            graphics.DrawString(option.Text, font, brush, pointF.X, pointF.Y + 2f);
                            graphics.DrawString(option.Text, font, brush, pointF.X + 2f, pointF.Y);
                        }
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        using (Brush brush2 = new SolidBrush(Color.FromArgb(255, Color.White)))
                        {
                            StringFormat defaultCopy = StringFormatUtils.GetDefaultCopy();
                            graphics.DrawString(option.Text, font, brush2, pointF.X, pointF.Y, defaultCopy);
                        }
                        graphics.Save();
                    }
                    // Opaque pure green is remapped to fully transparent, and every alpha value is
                    // scaled by 0.3. The text bitmap is then painted onto gSrcCanvas at (10, 10),
                    // so it lands 10 pixels right and down at 30% opacity.
                    using (ImageAttributes imageAttributes = new ImageAttributes())
                    {
                        ColorMap[] map = new ColorMap[]
                        {
                            new ColorMap
                            {
                                OldColor = Color.FromArgb(255, 0, 255, 0),
                                NewColor = Color.FromArgb(0, 0, 0, 0)
                            }
                        };
                        imageAttributes.SetRemapTable(map, ColorAdjustType.Bitmap);
                        float[][] matrixItems = new float[][]
                        {
                            new float[] { 1f, 0f, 0f, 0f, 0f },
                            new float[] { 0f, 1f, 0f, 0f, 0f },
                            new float[] { 0f, 0f, 1f, 0f, 0f },
                            new float[] { 0f, 0f, 0f, 0.3f, 0f },
                            new float[] { 0f, 0f, 0f, 0f, 1f }
                        };
                        ColorMatrix newColorMatrix = new ColorMatrix(matrixItems);
                        imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                        gSrcCanvas.DrawImage(bitmap, new Rectangle(10, 10, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttributes);
                    }
                    result = bitmap;
                }
                finally
                {
                    // Disposes the font that was last created in the size loop, which is the one
                    // used for drawing.
                    if (font != null)
                    {
                        font.Dispose();
                    }
                }
                return result;
            }
            /// <summary>
            /// Decides whether text of a given measured size fits along the diagonal of a width by
            /// height rectangle. ForwardDiagonal is computed once; LimitWidth and LimitHeight are
            /// set again on each Check.
            /// </summary>
            private class RectangleMeasurer
            {
                private readonly int RectangleWidth;
                private readonly int RectangleHeight;
                private readonly double Precent;
                private double ForwardDiagonal;
                private double LimitWidth;
                private double LimitHeight;
                public RectangleMeasurer(int width, int height, double precent)
                {
                    this.RectangleWidth = width;
                    this.RectangleHeight = height;
                    this.Precent = precent;
                    this.ForwardDiagonal = Math.Sqrt(Math.Pow((double)this.RectangleWidth, 2.0) + Math.Pow((double)this.RectangleHeight, 2.0));
                }
                /// <summary>
                /// Example for a 400x300 rectangle, where the diagonal D is 500. A width of 360
                /// gives LimitWidth 400, which is below 500. LimitHeight is then 2 * (240 - 0.8 *
                /// 400 * 0.6) = 2 * (240 - 192) = 96, so the text fits if its height is under 96. A
                /// width of 450 gives LimitWidth 500, which is not below D, so it is rejected.
                /// </summary>
                public bool Check(SizeF textSize)
                {
                    this.LimitWidth = (double)textSize.Width / this.Precent;
                    if (this.LimitWidth >= this.ForwardDiagonal)
                    {
                        return false;
                    }
                    this.LimitHeight = 2.0 * ((double)this.RectangleWidth * (double)this.RectangleHeight / this.ForwardDiagonal - (double)this.RectangleWidth / this.ForwardDiagonal * this.LimitWidth * (double)this.RectangleHeight / this.ForwardDiagonal);
                    return this.LimitHeight > 0.0 && (double)textSize.Height < this.LimitHeight;
                }
            }
        }
        /// <summary>
        /// The image watermark hands back the source image as it is, with no rotation or opacity
        /// applied here.
        /// </summary>
        private class ImageWaterMark : DirectWaterMark
        {
            public static readonly WaterMarkUtil.ImageWaterMark Impl;
            static ImageWaterMark()
            {
                WaterMarkUtil.ImageWaterMark.Impl = new WaterMarkUtil.ImageWaterMark();
            }
            internal override Bitmap GenerateWaterMark(WaterMarkOption option)
            {
                return option.SrcImage;
            }
        }
        private class SimpleTextWaterMark : DirectWaterMark
        {
            private static readonly Graphics MeasureGraphics;
            private static readonly Bitmap MeasureBitmap;
            internal static readonly WaterMarkUtil.SimpleTextWaterMark Impl;
            static SimpleTextWaterMark()
            {
                WaterMarkUtil.SimpleTextWaterMark.MeasureBitmap = new Bitmap(1, 1);
                WaterMarkUtil.SimpleTextWaterMark.MeasureGraphics = Graphics.FromImage(WaterMarkUtil.SimpleTextWaterMark.MeasureBitmap);
                WaterMarkUtil.SimpleTextWaterMark.Impl = new WaterMarkUtil.SimpleTextWaterMark();
            }
            /// <summary>
            /// Text measuring 100 by 20 gets a 200 by 40 canvas. The centered StringFormat centers
            /// the text on the point (50, 10). The canvas is then rotated by the truncated
            /// WaterMarkConfig.Angle and given option.Opacity. Both intermediate bitmaps are
            /// disposed, and only the result of SetOpacty is returned.
            /// </summary>
            internal override Bitmap GenerateWaterMark(WaterMarkOption option)
            {
                StringFormat stringFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };
                // Measures with the shared static 1x1 Graphics and the same centered format that
                // is used when drawing.
                SizeF sizeF = WaterMarkUtil.SimpleTextWaterMark.MeasureGraphics.MeasureString(option.Text, option.Font, new PointF((float)0, (float)0), stringFormat);
                Bitmap result;
                using (Bitmap bitmap = new Bitmap((int)(2f * sizeF.Width), (int)(2f * sizeF.Height)))
                {
                    Color textColor = Color.FromArgb(255, Color.Black);
                    using (Brush brush = new SolidBrush(textColor))
                    {
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            graphics.SmoothingMode = SmoothingMode.HighQuality;
                            graphics.DrawString(option.Text, option.Font, brush, new PointF(sizeF.Width / 2f, sizeF.Height / 2f), stringFormat);
                        }
                    }
                    using (Bitmap rotatedBitmap = ImageUtil.GetRotateBitmap(bitmap, (int)WaterMarkConfig.Angle))
                    {
                        result = ImageUtil.SetOpacty(rotatedBitmap, option.Opacity);
                    }
                }
                return result;
            }
        }
    }
}
