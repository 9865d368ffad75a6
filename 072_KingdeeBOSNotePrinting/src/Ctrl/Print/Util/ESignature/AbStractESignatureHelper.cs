/*
 * Lays out and draws a list of labelled signature images inside one rectangle, either as a row of
 * cells that wraps downward or as a column of cells that wraps rightward. Paint first turns
 * ESignatureInfos into paint items, fetching image bytes in parallel or using one embedded
 * placeholder image in preview. It then hands them to the horizontal or vertical layout. Both
 * layouts size each cell from the sizes GetImageSize computes under the configured size mode, then
 * call the abstract DrawBorder, DrawString and DrawImage members that a subclass implements for
 * its output surface. ESignatureObject, RectangleF and ESignatureInfos must be set before Paint is
 * called.
 */
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util.ESignature
{
    /// <summary>
    /// 电子签章抽象类
    /// </summary>
    public abstract class AbStractESignatureHelper
    {
        #region fields
        private ESignatureObject _eSignatureObject;
        private bool _isPreview;
        /// <summary>
        /// All wrap and overflow tests measure against this rectangle, and its X and Y are where
        /// the first cell starts.
        /// </summary>
        private RectangleF _rectangleF;
        private Style _style;
        private List<ESignatureInfo> _eSignatureInfos;
        #endregion

        #region property
        /// <summary>
        /// 单据电子签章
        /// </summary>
        public ESignatureObject ESignatureObject { get => _eSignatureObject; set => _eSignatureObject = value; }
        /// <summary>
        /// 是否是预览
        /// </summary>
        public bool IsPreview { get => _isPreview; set => _isPreview = value; }
        /// <summary>
        /// 电子签章区域
        /// </summary>
        public RectangleF RectangleF { get => _rectangleF; set => _rectangleF = value; }
        /// <summary>
        /// 样式
        /// </summary>
        public Style Style { get => _style; set => _style = value; }
        /// <summary>
        /// 文本+图片链接
        /// </summary>
        public List<ESignatureInfo> ESignatureInfos { get => _eSignatureInfos; set => _eSignatureInfos = value; }
        #endregion

        #region function
        /// <summary>
        /// 绘制
        /// </summary>
        public virtual void Paint()
        {
            List<ESignaturePaintItem> paintItems = GetPaintItemByEsignatureInfo(ESignatureInfos);
            // Orientation value 2 selects the column layout, and every other value uses the row
            // layout. A null ESignatureInfos yields null items, and both layouts then draw
            // nothing.
            if (ESignatureObject.Orientation == 2)
            {
                PaintVertical(paintItems);
            }
            else
            {
                PaintHorz(paintItems);
            }
        }

        /// <summary>
        /// 根据Esignatureinfo生成ESignaturePaintItem
        /// </summary>
        /// <param name="eSignatureInfos">文本+图片链接</param>
        /// <returns>绘制预处理数据</returns>
        protected List<ESignaturePaintItem> GetPaintItemByEsignatureInfo(List<ESignatureInfo> eSignatureInfos)
        {
            if (eSignatureInfos == null) return null;
            // Each entry records its list position before the parallel step, because PLINQ without
            // AsOrdered returns results in arbitrary order; the OrderBy after ToList restores the
            // input order. IndexOf returns the first match, so a repeated entry shares its index
            // with the earlier one, which holds the same text and URLs.
            return eSignatureInfos.Select(r => new
            {
                text = r.Text,
                imageUrls = r.ImageUrls,
                index = eSignatureInfos.IndexOf(r)
            }).AsParallel().Select(r =>
            {
                List<byte[]> imageBytes = new List<byte[]>();
                // In preview each entry gets exactly one image, the embedded resource, however
                // many URLs it has, so a preview does no network access.
                if (IsPreview)
                {
                    Assembly asm = Assembly.GetExecutingAssembly();
                    Stream fileStream = asm.GetManifestResourceStream("Kingdee.BOS.NotePrinting.Resources.ESignaturePreview.png");
                    using (fileStream)
                    {
                        // Reads the whole resource in one call into a buffer sized to the stream
                        // length.
                        byte[] imgByte = new byte[fileStream.Length];
                        fileStream.Seek(0, SeekOrigin.Begin);
                        fileStream.Read(imgByte, 0, imgByte.Length);
                        imageBytes.Add(imgByte);
                    }
                }
                else
                {
                    // Gives one byte array per URL, in URL order. A failed or empty URL gives a
                    // null entry, which GetImageSize treats as 0 by 0 and DrawImage skips.
                    imageBytes.AddRange(r.imageUrls.Select(imageUrl =>
                    {
                        return DownloadImageBytes(imageUrl);
                    }
                    ));
                }
                return new
                {
                    text = r.text,
                    imagesBytes = imageBytes,
                    index = r.index
                };
            }).ToList().OrderBy(r => r.index).Select(r => new ESignaturePaintItem
            {
                Text = r.text,
                ImagesBytes = r.imagesBytes
            }).ToList();
        }

        /// <summary>
        /// 根据ESignatureResult生成ESignaturePaintItem
        /// </summary>
        /// <param name="eSignatureResults">表格+图片</param>
        /// <returns>绘制预处理数据</returns>
        protected List<ESignaturePaintItem> GetPaintItemByESignatureResult(List<ESignatureResult> eSignatureResults)
        {
            if (eSignatureResults == null) return null;
            // Uses the same ordering scheme as GetPaintItemByEsignatureInfo: it records the index
            // first, builds the items in parallel, then sorts them back into input order.
            return eSignatureResults.Select(r => new
            {
                text = r.Text,
                imagePaths = r.ImageByteList,
                index = eSignatureResults.IndexOf(r)
            }).AsParallel().Select(r =>
            {
                var imageBytes = new List<byte[]>();
                // Each element of ImageByteList supplies its own bytes through GetImageByte, and
                // these calls run on the parallel workers.
                imageBytes.AddRange(r.imagePaths.Select(iGetImageByte => iGetImageByte.GetImageByte()));
                return new
                {
                    text = r.text,
                    imagesBytes = imageBytes,
                    index = r.index
                };
            }).ToList().OrderBy(r => r.index).Select(r => new ESignaturePaintItem
            {
                Text = r.text,
                ImagesBytes = r.imagesBytes
            }).ToList();
        }

        /// <summary>
        /// 横向绘制
        /// </summary>
        /// <param name="sigs">绘制预处理数据</param>
        protected void PaintHorz(List<ESignaturePaintItem> sigs)
        {
            if (sigs == null) return;
            float X = RectangleF.X;
            float Y = RectangleF.Y;
            // The tallest stack of images, each image counted with one padding, sets the image
            // band height for every cell, so rows line up. For example, padding 2 with images 30
            // and 40 high gives 74. Empty lists count as 0, because Max over int? returns null and
            // Sum returns 0.
            int padding = ESignatureObject.PaddingWidth;
            // 绘制签章图片的总最大高度
            int maxImageHegiht = sigs.Max(r => r.ImagesBytes.Sum(img => (int?)(GetImageSize(img).Height + padding))) ?? 0;
            // 绘制签章图片的最大宽度
            int maxImageWidth = sigs.Max(r => r.ImagesBytes.Max(img => (int?)GetImageSize(img).Width)) ?? 0;
            for (int i = 0; i < sigs.Count(); i++)
            {
                // The text band includes two paddings even when text is hidden, so hidden text
                // still leaves a strip two paddings high above the images.
                int textHeight = (ESignatureObject.IsTextVisible ? ESignatureObject.TextHeight : 0) + padding + padding;
                // The image band is the larger of TextHeight and the tallest stack, plus four
                // paddings. It is the same for every cell, so all rows have one height.
                var current = sigs[i];
                // 计算绘制图片的最大宽度
                int maxWidth = (current.ImagesBytes.Max(img => (int?)GetImageSize(img).Width) ?? 0) + padding + padding;
                // The cell width is the wider of TextWidth and this item's widest image plus two
                // paddings. For example, TextWidth 60, widest image 80 and padding 2 give 84.
                int cellWidth = Math.Max(ESignatureObject.TextWidth, maxWidth);
                // 绘制图片的实际高度
                int imageHeight = Math.Max(ESignatureObject.TextHeight, maxImageHegiht) + padding + padding + padding + padding;
                // 是否换行
                if (ESignatureObject.IsAutoBreak && X - RectangleF.X + cellWidth > RectangleF.Width)
                {
                    // The wrap test runs before drawing. With Width 200, an X offset of 150 and
                    // cellWidth 84, the cell starts the next row: X returns to the left side and Y
                    // moves down by the text band, the image band and RowSpacing.
                    X = RectangleF.X;
                    Y += textHeight + imageHeight + ESignatureObject.RowSpacing;
                }
                // 绘制文本
                if (ESignatureObject.IsTextVisible && (!ESignatureObject.IsOverflowHidden || (ESignatureObject.IsOverflowHidden && !IsOverflow(X + cellWidth, Y + textHeight))))
                {
                    // With IsOverflowHidden set, text is drawn only if the text band's
                    // bottom-right corner stays inside the area; otherwise it is drawn regardless
                    // of bounds.
                    DrawBorder(new RectangleF(X, Y, cellWidth, textHeight));
                    DrawString(current.Text, new RectangleF(X + padding, Y + padding, cellWidth, textHeight));
                }
                // 绘制图片
                if (!ESignatureObject.IsOverflowHidden || (ESignatureObject.IsOverflowHidden && !IsOverflow(X + cellWidth, Y + textHeight + imageHeight)))
                {
                    // 绘制外边框
                    DrawBorder(new RectangleF(X, Y + textHeight, cellWidth, imageHeight));
                    // A single image is aligned by GetAdjustRectangle inside the band, less one
                    // padding on every side.
                    if (current.ImagesBytes.Count == 1)
                    {
                        // 根据文本大小和图片大小来计算绘制区域
                        var imageSize = GetImageSize(current.ImagesBytes[0]);
                        var rectf = GetAdjustRectangle(new RectangleF(X + padding, Y + textHeight + padding, cellWidth - padding - padding, imageHeight - padding - padding), imageSize);
                        DrawImage(current.ImagesBytes[0], rectf);
                    }
                    else
                    {
                        // 绘制文本下的所有图片
                        float yOffSet = GetYOffset(Y + textHeight + padding, imageHeight - padding - padding, maxImageHegiht);
                        // Several images stack top to bottom, one padding apart. The starting
                        // offset aligns the tallest stack of any cell within the band, so all
                        // cells share one vertical start, while each image is aligned horizontally
                        // on its own.
                        current.ImagesBytes.ToList().ForEach(imageBytes =>
                        {
                            var imageSize = GetImageSize(imageBytes);
                            var rectf = GetAdjustRectangle(new RectangleF(X + padding, Y + textHeight + yOffSet + padding, cellWidth - padding - padding, imageSize.Height), imageSize);
                            DrawImage(imageBytes, rectf);
                            yOffSet += imageSize.Height + padding;
                        });
                    }
                }
                // X advances whether or not the cell was drawn, so hidden cells still take up
                // space.
                X += cellWidth;
            }
        }

        /// <summary>
        /// Returns the left offset that aligns an item drawWidth wide in a space rectWidth wide:
        /// half the slack for CENTER, all of it for RIGHT, and zero otherwise. For example, 100 and
        /// 60 give 20 when centred.
        /// </summary>
        private float GetXOffset(float rectX, float rectWidth, int drawWidth)
        {
            if (ESignatureObject.ImageHorizontalAlignment == HorizontalAlignment.CENTER) return ((rectWidth - drawWidth) / 2);
            else if (ESignatureObject.ImageHorizontalAlignment == HorizontalAlignment.RIGHT) return rectWidth - drawWidth;
            else return 0;

        }

        /// <summary>
        /// Works like GetXOffset on the vertical axis: half the slack for MIDDLE, all of it for
        /// BOTTOM, and zero otherwise.
        /// </summary>
        private float GetYOffset(float rectY, float rectHeight, int drawHeight)
        {
            if (ESignatureObject.ImageVerticalAlignment == VerticalAlignment.MIDDLE) return ((rectHeight - drawHeight) / 2);
            else if (ESignatureObject.ImageVerticalAlignment == VerticalAlignment.BOTTOM) return rectHeight - drawHeight;
            else return 0;
        }

        /// <summary>
        /// 检查矩形大小
        /// </summary>
        /// <param name="sourceRectagle"></param>
        /// <param name="imageSize"></param>
        /// <returns></returns>
        private RectangleF GetAdjustRectangle(RectangleF sourceRectagle, Size imageSize)
        {
            // Alignment offsets apply only when the space is larger than the image. The result
            // always takes the image's own size, so a larger image keeps the space's corner and
            // extends past it. For example, a space 100 by 50 at X 10 and an image 60 by 50 with
            // CENTER give X 30, width 60 and Y unchanged.
            if (sourceRectagle.Width > imageSize.Width)
            {
                sourceRectagle.X += GetXOffset(sourceRectagle.X, sourceRectagle.Width, imageSize.Width);
            }
            if (sourceRectagle.Height > imageSize.Height)
            {
                sourceRectagle.Y += GetYOffset(sourceRectagle.Y, sourceRectagle.Height, imageSize.Height);
            }
            sourceRectagle.Width = imageSize.Width;
            sourceRectagle.Height = imageSize.Height;
            return sourceRectagle;
        }

        /// <summary>
        /// 纵向绘制
        /// </summary>
        /// <param name="sigs">绘制预处理数据</param>
        protected void PaintVertical(List<ESignaturePaintItem> sigs)
        {
            // Mirrors PaintHorz with the axes swapped: each cell is a text strip on the left and
            // an image band on the right, cells stack downward, and the layout wraps into a new
            // column.
            if (sigs == null) return;
            float X = RectangleF.X;
            float Y = RectangleF.Y;
            // The widest row of images, each counted with one padding, sets the image band width
            // for all cells. For example, padding 2 with images 50 and 70 wide gives 124, so the
            // band is max(TextWidth, 124) plus 8.
            int padding = ESignatureObject.PaddingWidth;
            // 绘制签章图片的高度
            int maxImageHegiht = sigs.Max(r => r.ImagesBytes.Max(img => (int?)GetImageSize(img).Height)) ?? 0;
            // 绘制签章图片的总最大宽度
            int maxImageWidth = sigs.Max(r => r.ImagesBytes.Sum(img => (int?)(GetImageSize(img).Width + padding))) ?? 0;
            for (int i = 0; i < sigs.Count(); i++)
            {
                int textWidth = (ESignatureObject.IsTextVisible ? ESignatureObject.TextWidth : 0) + padding + padding;// 实际文本宽度
                var current = sigs[i];
                // 计算绘制图片的最大高度
                int maxHeight = (current.ImagesBytes.Max(img => (int?)GetImageSize(img).Height) ?? 0) + padding + padding;
                // The cell height is the larger of TextHeight and this item's tallest image plus
                // two paddings.
                int cellHeight = Math.Max(ESignatureObject.TextHeight, maxHeight);
                // 绘制图片的实际宽度
                int imageWidth = Math.Max(ESignatureObject.TextWidth, maxImageWidth) + padding + padding + padding + padding;
                // 是否换行
                if (ESignatureObject.IsAutoBreak && Y - RectangleF.Y + cellHeight > RectangleF.Height)
                {
                    // A new column starts: X moves right past the text strip, the image band and
                    // RowSpacing, and Y returns to the top.
                    X += textWidth + imageWidth + ESignatureObject.RowSpacing;
                    Y = RectangleF.Y;
                }
                // 绘制文本
                if (ESignatureObject.IsTextVisible && (!ESignatureObject.IsOverflowHidden || (ESignatureObject.IsOverflowHidden && !IsOverflow(X + textWidth, Y + cellHeight))))
                {
                    DrawBorder(new RectangleF(X, Y, textWidth, cellHeight));
                    DrawString(current.Text, new RectangleF(X + padding, Y + padding, textWidth, cellHeight));
                }
                // 绘制图片
                if (!ESignatureObject.IsOverflowHidden || (ESignatureObject.IsOverflowHidden && !IsOverflow(X + textWidth + imageWidth, Y + cellHeight)))
                {
                    // 绘制外边框
                    DrawBorder(new RectangleF(X + textWidth, Y, imageWidth, cellHeight));
                    if (current.ImagesBytes.Count == 1)
                    {
                        // 根据文本大小和图片大小来计算绘制区域
                        var imageSize = GetImageSize(current.ImagesBytes[0]);
                        var rectf = GetAdjustRectangle(new RectangleF(X + textWidth + padding, Y + padding, imageWidth - padding - padding, cellHeight - padding - padding), imageSize);
                        DrawImage(current.ImagesBytes[0], rectf);
                    }
                    else
                    {
                        // 绘制文本下的所有图片
                        float xOffSet = GetXOffset(X + textWidth + padding, imageWidth - padding - padding, maxImageWidth);
                        // Images sit side by side, one padding apart, starting from an offset that
                        // aligns the widest row of any cell within the band. Each image is aligned
                        // vertically on its own.
                        current.ImagesBytes.ToList().ForEach(imageBytes =>
                        {
                            var imageSize = GetImageSize(imageBytes);
                            var rectf = GetAdjustRectangle(new RectangleF(X + textWidth + padding + xOffSet, Y + padding, imageSize.Width, cellHeight - padding - padding), imageSize);
                            DrawImage(imageBytes, rectf);
                            xOffSet += imageSize.Width + padding;
                        });
                    }
                }
                // Y advances even when the cell was hidden.
                Y += cellHeight;
            }
        }

        /// <summary>
        /// 超过边界
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool IsOverflow(float x, float y)
        {
            // A point exactly on the right or bottom edge counts as inside, not as overflow.
            if (RectangleF.X + RectangleF.Width < x || RectangleF.Y + RectangleF.Height < y)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 计算图片大小
        /// </summary>
        /// <param name="imageBytes">图片数据</param>
        /// <returns>图片大小</returns>
        private Size GetImageSize(byte[] imageBytes)
        {
            // Returns the size the image will be drawn at, not its pixel size. Null or empty bytes
            // give 0 by 0, which adds nothing to the layout maxima. Each call decodes the image
            // again.
            var imageSize = new Size();
            if (imageBytes == null || imageBytes.Length == 0)
            {
                imageSize.Width = 0;
                imageSize.Height = 0;
                return imageSize;
            }
            using (var ms = new MemoryStream(imageBytes))
            using (var image = Image.FromStream(ms))
            {
                switch (ESignatureObject.ImageSizeMode)
                {
                    // Scales the height to keep the aspect ratio, truncating: a 200 by 100 image
                    // with ImageWidth 80 becomes 80 by 40.
                    case ESignatureImageSizeMode.FixedWidth:
                        imageSize.Width = ESignatureObject.ImageWidth;
                        // 按原始比例等比缩放图片
                        imageSize.Height = (int)((double)image.Height * ESignatureObject.ImageWidth / image.Width);
                        break;
                    case ESignatureImageSizeMode.FixedHeight:
                        // 按原始比例等比缩放图片
                        imageSize.Width = (int)((double)image.Width * ESignatureObject.ImageHeight / image.Height);
                        imageSize.Height = ESignatureObject.ImageHeight;
                        break;
                    // Uses both configured dimensions as given, ignoring the aspect ratio.
                    case ESignatureImageSizeMode.UserDefined:
                        imageSize.Width = ESignatureObject.ImageWidth;
                        imageSize.Height = ESignatureObject.ImageHeight;
                        break;
                    case ESignatureImageSizeMode.OriginalSize:
                        imageSize.Width = image.Width;
                        imageSize.Height = image.Height;
                        break;
                    // Modes not listed fall back to the pixel size.
                    default:
                        imageSize.Width = image.Width;
                        imageSize.Height = image.Height;
                        break;
                }
                return imageSize;
            }
        }

        /// <summary>
        /// 下载本地文件
        /// </summary>
        /// <param name="filePath">路径</param>
        /// <returns>图片字节</returns>
        private byte[] DownloadPhysicalPath(string filePath)
        {
            // Returns null for a blank path, a missing file or a read error, and read errors are
            // logged.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filePath)) return null;
            try
            {
                if (File.Exists(filePath))
                {
                    return File.ReadAllBytes(filePath);
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.Error("NotePrint.ESignature", ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url">远程文件地址</param>
        /// <returns>图片字节</returns>
        private byte[] DownloadImageBytes(string url)
        {
            // Any download error yields null instead of throwing, so one bad URL leaves a null
            // image rather than stopping the paint.
            if (string.IsNullOrEmpty(url)) return null;
            try
            {
                using (WebClient client = new WebClient())
                {
                    return client.DownloadData(url);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 绘制图片
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="imageRect"></param>
        private void DrawImage(byte[] imageBytes, RectangleF imageRect)
        {
            // Drawing happens inside the using block, because an image loaded with
            // Image.FromStream needs its stream open while it is used.
            if (imageBytes == null || imageBytes.Length == 0) return;
            using (var ms = new MemoryStream(imageBytes))
            {
                var image = Image.FromStream(ms);
                DrawImage(image, imageRect);
            }
        }
        #endregion

        /// <summary>
        /// 绘制字符串
        /// </summary>
        /// <param name="text">文本内容</param>
        /// <param name="textRect">绘制矩形</param>
        public abstract void DrawString(string text, RectangleF textRect);

        /// <summary>
        /// 绘制图片
        /// </summary>
        /// <param name="image">图片对象</param>
        /// <param name="imageRect">绘制矩形</param>
        public abstract void DrawImage(Image image, RectangleF imageRect);

        /// <summary>
        /// 绘制边框
        /// </summary>
        /// <param name="rc">绘制矩形</param>
        public abstract void DrawBorder(RectangleF rc);
    }
}
