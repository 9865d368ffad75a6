/*
 * Converts a picture print widget into an ImageCell painter, choosing between a stored design
 * image and the widget's bound output value. ExportSpecial first looks up the widget's static
 * resource key in a resource cache. It prefers the template's own cache from the exporter's
 * PrintCacheManager over the exporter-wide StaticRes. Only when that finds nothing is the output
 * value turned into an image through loadImage, which decodes bytes and http or https URLs
 * directly. For IsDrawPic widgets, loadImage can instead render the value as text into a bitmap,
 * change its opacity and re-encode it as PNG before decoding.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    /// <summary>
    /// </summary>
    /// <remarks></remarks>
    public class R1PPicture_W2V : AR1PNode_W2V
    {
        /// <summary>
        /// Always a new ImageCell; ExportSpecial casts the view straight back to ImageCell, so any
        /// other painter type would make that cast throw.
        /// </summary>
        protected override IPainter CreateViewt(IPrintWidget node)
        {
            return new ImageCell();
        }

        /// <summary>
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="view"></param>
        /// <remarks></remarks>
        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            PWPicture wPicture = (PWPicture)widget;
            ImageCell imgCell = (ImageCell)view;
            bool hasImage = false;
            // A blank or whitespace key skips the resource lookup entirely, leaving the output
            // value as the only image source.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(wPicture.StaticResKey))
            {
                imgCell.StaticResKey = wPicture.StaticResKey;
                var exporter = getExporter();
                if (exporter != null)
                {
                    var resCache = exporter.StaticRes;
                    var printCache = exporter.PrintCacheManager;
                    // The template cache replaces StaticRes only when both a PrintCacheManager and
                    // a non-empty TemplateId exist; if that lookup returns null, StaticRes is not
                    // tried as a fallback.
                    if (printCache != null && !string.IsNullOrEmpty(wPicture.TemplateId))
                    {
                        resCache = printCache.GetResourceByTemplateId(wPicture.TemplateId);
                    }

                    if (resCache != null)
                    {
                        // hasImage is set only when the cache actually returns an image, so an
                        // unknown key still falls through to the bound value below.
                        Image img = resCache.GetDesignImage(imgCell.StaticResKey);
                        if (img != null)
                        {
                            imgCell.setImage(img);
                            hasImage = true;
                        }
                    }
                }
            }

            object value = wPicture.getOutputValue();
            // The output value is used only as a fallback; hasImage becomes true here even when
            // loadImage returns null, so the scale and print settings below are still applied.
            if (!hasImage && value != null)
            {
                imgCell.setImage(loadImage(value, imgCell, wPicture));
                hasImage = true;
            }

            // Scale, last-actual-print and background settings are copied only when one of the two
            // sources ran; a cell with neither keeps its defaults.
            if (hasImage)
            {
                imgCell.setScale(wPicture.getScaleType());
                imgCell.SetLastActualPrint(wPicture.LastActualPrint);
                imgCell.UsedWhiteBackground = wPicture.UsedWhiteBackground;
            }

            // Copied unconditionally, so the cell carries its empty-value text whether or not an
            // image was set.
            imgCell.NullOutPutText = wPicture.NullOutPutText;
        }

        /// <summary>
        /// 重载加载图片对象
        /// </summary>
        /// <param name="value"></param>
        /// <param name="imageCell"></param>
        /// <param name="widgetPicture"></param>
        /// <returns></returns>
        public static Image loadImage(object value, ImageCell imageCell, PWPicture widgetPicture)
        {
            // Widgets without IsDrawPic use the plain decoder, so bytes and URLs become images and
            // every other value yields null.
            if (!widgetPicture.IsDrawPic) return loadImage(value); //不绘制图片，走正常分支

            if (widgetPicture.IsDrawPic && widgetPicture != null) //绘制图片
            {
                var printWidget = widgetPicture as AbstractPrintWidget;

                // Each link down to the runtime config is checked; if any is missing, the
                // byte-array test below is skipped and byte values go on to the drawing path.
                if (
                    printWidget.ExecuteHelper != null &&
                    printWidget.ExecuteHelper.GetCurPrintEngine() != null &&
                    printWidget.ExecuteHelper.GetCurPrintEngine().CurrentRuntimeModel != null &&
                    printWidget.ExecuteHelper.GetCurPrintEngine().CurrentRuntimeModel.ConfigInstance != null)
                {
                    // With drawing enabled, byte arrays are still decoded as ordinary images
                    // unless the runtime config says byte arrays should be drawn too.
                    if (
                        value is byte[] &&
                        !RuntimeConfigArgUtil.IsDrawPicByteArrayObject(
                            printWidget.ExecuteHelper.GetCurPrintEngine().CurrentRuntimeModel.ConfigInstance))
                    {
                        return loadImage(value); //绘制图片，但是二进制还走原来的
                    }
                }
            }

            // Renders the value as text into a bitmap the size of the cell; null means the text
            // was blank, and the method then returns no image.
            Bitmap image = LoadBindDataImage(imageCell, value);

            if (image == null) return null;

            // PicOpacity is turned into an alpha factor: 0 gives 1 (unchanged), 0.3 gives 0.7, and
            // 1 gives 0 (fully transparent). Abs turns 1.5 into 0.5 instead of a negative factor.
            float imageOpacity = Math.Abs(1 - widgetPicture.PicOpacity);
            // Both the text bitmap and its faded copy are released here; the returned Image is a
            // fresh decode of the PNG bytes, so it does not depend on either of them.
            using (image)
            using (var img = ChangeOpacity(image, imageOpacity))
            {
                var bytes = Bitmap2Byte(img);
                return loadImage(bytes);
            }
        }

        /// <summary>
        /// 改变图片不透明度
        /// </summary>
        /// <param name="img"></param>
        /// <param name="opacityvalue"></param>
        /// <returns></returns>
        private static Bitmap ChangeOpacity(Image img, float opacityvalue)
        {
            // An identity matrix except for the alpha entry, so red, green and blue pass through
            // unchanged and each pixel's alpha is multiplied by opacityvalue; an opaque pixel with
            // factor 0.7 ends at 70% alpha.
            float[][] matrixItems = {
                    new float[] {1, 0, 0, 0, 0},
                    new float[] {0, 1, 0, 0, 0},
                    new float[] {0, 0, 1, 0, 0},
                    new float[] {0, 0, 0, opacityvalue, 0},
                    new float[] {0, 0, 0, 0, 1}
                };
            ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
            ImageAttributes imageAtt = new ImageAttributes();
            imageAtt.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            Image image = img;
            // The target is a new bitmap of the same size with an alpha channel, so the
            // transparency from the matrix is kept; the caller owns the returned bitmap.
            Bitmap bm_out = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(bm_out))
            {
                g.DrawImage(
                    image, new Rectangle(0, 0, image.Width, image.Height),
                    0, 0, image.Width, image.Height,
                    GraphicsUnit.Pixel, imageAtt);
                return bm_out;
            }
        }

        /// <summary>
        /// 根据文字绘制图片
        /// </summary>
        /// <param name="picContent">图片内容</param>
        /// <param name="color1">渐变开始颜色</param>
        /// <param name="color2">渐变结束颜色</param>
        /// <param name="fontname">字体名称</param>
        /// <param name="fontsize">字体大小</param>
        /// <param name="width">图片宽度</param>
        /// <param name="height">图片高度</param>
        /// <param name="fs">字体样式（常规，粗体，斜体……）</param>
        /// <param name="alignment">文字水平对齐方式</param>
        /// <returns></returns>
        private static Bitmap Drawing(string picContent, Color color1, Color color2, string fontname, float fontsize, double width,
                                        int height, FontStyle fs, StringAlignment alignment)
        {

            // Blank or whitespace-only text produces no bitmap; LoadBindDataImage relies on this
            // by passing a single space for null and byte values.
            if (picContent == null || picContent.Trim() == string.Empty)
                return null;

            // The width is rounded up, so 100.2 becomes 101 pixels and the whole cell width fits;
            // the height arrives already truncated to an int.
            Bitmap image = new Bitmap((int)Math.Ceiling(width), height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.Transparent);
                using (Font f = new Font(fontname, fontsize, fs))
                using (
                    LinearGradientBrush brush = new LinearGradientBrush(
                        new Rectangle(0, 0, image.Width, image.Height), color1, color2, 1.2f, true))
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = alignment;
                    // The same alignment drives both axes, so left-aligned text is also placed at
                    // the top, centered text in the middle and right-aligned text at the bottom.
                    sf.LineAlignment = alignment;
                    g.DrawString(picContent, f, brush, new RectangleF(0, 0, image.Width, image.Height), sf);
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Png);
                    return image;
                }
            }
        }

        /// <summary>
        /// Turns a bound value into text and draws it with the cell's size, font and color. A
        /// List&lt;LocaleValue&gt; gives the current culture's texts and other objects go through
        /// Object2String. Null or a byte array becomes a single space, which Drawing treats as
        /// blank.
        /// </summary>
        private static Bitmap LoadBindDataImage(ImageCell imageCell, object text)
        {
            String picContent = string.Empty;
            if (text == null || text is byte[])
            {
                picContent = " ";
            }
            // R1pt Union Enhance.针对不同语言显示不同结果
            else if (text != null && ((text is List<LocaleValue>)))
            {
                picContent = GetCurrentValueByLocaleValue(text as List<LocaleValue>);
            }
            else
            {
                picContent = ObjectUtils.Object2String(text);
            }

            // Height is truncated when passed on, so 20.9 becomes 20 rows; a cell with zero width
            // or height makes the Bitmap constructor throw.
            float height = imageCell.getHeight();

            float width = imageCell.getWidth();

            string fontname = imageCell.Style.getFontName();
            float fontsize = imageCell.Style.getFontSize();
            Font tmpfont = imageCell.Style.getKDFont();
            // Each flag of the cell's font is OR-ed onto Regular, so a bold italic font gives Bold
            // | Italic.
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            if (tmpfont.Italic) fs |= System.Drawing.FontStyle.Italic;
            if (tmpfont.Strikeout) fs |= System.Drawing.FontStyle.Strikeout;
            if (tmpfont.Bold) fs |= System.Drawing.FontStyle.Bold;
            if (tmpfont.Underline) fs |= System.Drawing.FontStyle.Underline;
            System.Drawing.Color color = imageCell.Style.getFontColor();
            // Center is the default and is kept for any horizontal alignment other than LEFT,
            // CENTER or RIGHT.
            System.Drawing.StringAlignment alignment = StringAlignment.Center;
            HorizontalAlignment haligment = imageCell.Style.getHorizontalAlign();
            if (haligment == HorizontalAlignment.LEFT) alignment = StringAlignment.Near;
            else if (haligment == HorizontalAlignment.CENTER) alignment = StringAlignment.Center;
            else if (haligment == HorizontalAlignment.RIGHT) alignment = StringAlignment.Far;

            // Passing the font color as both gradient ends makes the brush paint a single solid
            // color.
            return Drawing(picContent, color, color, fontname, fontsize, width, (int)height, fs, alignment);
        }

        /// <summary>
        /// Encodes the bitmap as PNG bytes and disposes it in the finally block even when saving
        /// fails, so the caller must not use the bitmap afterwards.
        /// </summary>
        private static byte[] Bitmap2Byte(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                try
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    // The buffer is sized from the stream length after saving, and the stream is
                    // rewound because Save leaves the position at the end.
                    byte[] data = new byte[stream.Length];
                    stream.Seek(0, SeekOrigin.Begin);
                    stream.Read(data, 0, Convert.ToInt32(stream.Length));
                    return data;
                }
                finally
                {
                    if (bitmap != null) bitmap.Dispose();
                }

            }
        }

        /// <summary>
        /// Keeps only each entry's text for the current culture's LCID and joins the texts with
        /// commas. Entries without that locale are dropped, so an empty list or no matches give an
        /// empty string.
        /// </summary>
        private static String GetCurrentValueByLocaleValue(List<LocaleValue> lvObjs)
        {
            List<String> valueList = new List<string>();
            string localeValue;
            foreach (LocaleValue lvObj in lvObjs)
            {
                localeValue = string.Empty;
                lvObj.TryGetValue(System.Globalization.CultureInfo.CurrentCulture.LCID, out localeValue);
                if (!String.IsNullOrEmpty(localeValue))
                {
                    valueList.Add(localeValue);
                }
            }
            return String.Join(",", valueList.ToArray());
        }

        /// <summary>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Image loadImage(object value)
        {
            // Returns null for null input, unsupported types, bytes that are not an image and
            // failed downloads; callers such as ExportSpecial must cope with a null image.
            Image image = null;
            if (value != null)
            {
                byte[] bytes = null;
                //二进制 or URL
                if (value is byte[])
                {
                    bytes = (byte[])value;
                    if (bytes != null)
                    {
                        try
                        {
                            // The MemoryStream stays open because a GDI+ image loaded from a
                            // stream needs that stream for its whole lifetime.
                            MemoryStream ms = new MemoryStream(bytes);
                            image = Image.FromStream(ms);
                        }
                        catch (ArgumentException ex)
                        {
                            // Only ArgumentException, which Image.FromStream raises for data it
                            // cannot read as an image, is logged; the method then returns null.
                            Logger.Error("NotePrint.R1PPicture_W2V.loadImage", "流转换为图片异常", ex);
                        }
                    }
                }
                else if (value is string)
                {
                    System.Uri uriResult = null;
                    // Only absolute, well-formed http or https addresses are fetched; relative
                    // paths, file URIs and other strings return null.
                    if (System.Uri.TryCreate(value.ToString(), System.UriKind.Absolute, out uriResult))
                    {
                        if (uriResult.IsWellFormedOriginalString() &&
                            (uriResult.Scheme == System.Uri.UriSchemeHttp || uriResult.Scheme == System.Uri.UriSchemeHttps))
                        {
                            using (var client = new WebClient())
                            {
                                try
                                {
                                    // The response is copied into memory first, so the image
                                    // outlives the network stream and the WebClient.
                                    using (var stream = client.OpenRead(uriResult))
                                    {
                                        var ms = new MemoryStream();
                                        stream.CopyTo(ms);
                                        ms.Position = 0;
                                        image = Image.FromStream(ms);
                                    }
                                }
                                catch (ArgumentException)
                                {
                                }
                                catch (WebException)
                                {
                                }
                            }
                        }
                    }
                }
            }

            return image;
        }
    }
}
