/*
 * Turns a laid-out print page and its nested bricks into XAML in two passes over the same brick
 * tree. The first pass, CollectStyles, registers border, text, line and image resources in a fresh
 * ResourceCache and records each brick's resource id in the ResourceMap of a per-call export
 * context. The second pass, WriteBricks, walks the tree again with accumulated offsets and clip
 * rectangles and hands each brick to its brick exporter, with that filled context. A page
 * watermark is rendered into a bitmap and registered as an image resource, and the static helpers
 * do the transparency, tiling and aspect-fit drawing for it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Data.Utils;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraPrinting.Native;
using Kingdee.BOS;
using Kingdee.BOS.NotePrinting.DevExtend;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Framework.PrintImpl;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.Native;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.XamlExport.BrickExporters;
using Kingdee.BOS.Util;
using Microsoft.Scripting.Utils;
using IGraphics = DevExpress.XtraPrinting.IGraphics;
using ImageGraphics = Kingdee.BOS.NotePrinting.Native.ImageGraphics;
using BrickIterator = Kingdee.BOS.NotePrinting.Native.BrickIterator;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    /// <summary>
    /// Holds only settings that outlive a call; every Export call builds its own writer and export
    /// context, so resource caches are not carried from one page to the next.
    /// </summary>
    public class XamlExporter
    {
        /// <summary>
        /// XamlWriter用这个配置
        /// </summary>
        internal RuntimeConfig ConfigInstance { get; set; }

        /// <summary>
        /// 静态化相关
        /// </summary>
        public StaticResource StaticResource { get; set; }

        /// <summary>
        /// 打印缓存
        /// </summary>
        public PrintCacheManager PrintCacheManager { get; set; }

        /// <summary>
        /// 软件笔记本(用的XamlForClient)是用XamlExporterNonClient交付的, 原有的内部通过正则替换的功能, 仅外部时需要，内部请使用XamlExporter
        /// </summary>
        public bool XamlExporterNonClient { get; set; } = false;

        /// <summary>
        /// Registers this brick's resources and then recurses into its children, so the whole
        /// tree's resources are in the context before WriteBricks writes anything; deep is the
        /// current nesting level, passed to RecursionLimitUtils.Run with a limit of 100.
        /// </summary>
        void CollectStyles(BrickBase brick, XamlExportContext exportContext, int deep = 1)
        {
            RegisterBorderStyle(brick, exportContext);
            RegisterTextBlockStyle(brick, exportContext);
            RegisterLineStyle(brick, exportContext);
            RegisterImage(brick, exportContext);
            // Once any checkbox brick has been seen, the flag stays true for the rest of this
            // export, because it is ORed with its previous value.
            exportContext.ResourceMap.ShouldAddCheckBoxTemplates = exportContext.ResourceMap.ShouldAddCheckBoxTemplates || brick is CheckBoxBrick;
            // 避免BOS这类自定义的Brick报错
            if (brick is Brick && ((Brick)brick).Bricks != EmptyBrickCollection.Instance)
            {
                // Children come from the Bricks collection when it is not the shared empty
                // instance, otherwise from BrickInnerList; WriteBricks chooses children the same
                // way, so both passes visit the same tree.
                foreach (BrickBase childrenBrick in ((Brick)brick).Bricks)
                {
                    // currDepth is declared inside the loop, so each child's Run call starts from
                    // this level's depth and the lambda captures that child's own copy.
                    var currDepth = deep;
                    RecursionLimitUtils.Run(ref currDepth, 100, () => CollectStyles(childrenBrick, exportContext, currDepth), "XamlExporter.CollectStyles1", null);
                }
            }
            else
            {
                foreach (BrickBase childrenBrick in DevContorlExtension.BrickInnerList(brick))
                {
                    var currDepth = deep;
                    RecursionLimitUtils.Run(ref currDepth, 100, () => CollectStyles(childrenBrick, exportContext, currDepth), "XamlExporter.CollectStyles2", null);
                }
            }
        }

        /// <summary>
        /// Returns an image resource for a brick exported as an image and, for a Page carrying a
        /// non-default watermark, a bitmap of that watermark instead; when neither applies it
        /// returns null.
        /// </summary>
        static ImageResource CreateImageResource(BrickBase brick, int pageNumber, int pageCount)
        {
            ImageResource result = null;
            if (BrickXamlExporterFactory.IsBrickExportsAsImage(brick))
            {
                var imageBrick = brick as ImageBrick;
                // A KDImageBrick with a non-blank StaticResKey carries its TemplateId and
                // StaticResKey along with the image; other image bricks wrap only the image.
                if (brick is KDImageBrick imgBrick && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(imgBrick.StaticResKey))
                {
                    result = new ImageResource(imgBrick.TemplateId, imgBrick.StaticResKey, imageBrick.Image);
                }
                else
                {
                    result = new ImageResource(imageBrick.Image);
                }
            }
            if (!(brick is Page))
            {
                return result;
            }
            var page = brick as Page;
            // A page without its own watermark is given the printing system's watermark first, so
            // the check below sees it.
            if (page.Document.PrintingSystem.Watermark != null && page.Watermark == null)
            {
                page.AssignWatermark((PageWatermark)page.Document.PrintingSystem.Watermark);
            }
            // A watermark equal to a freshly built default Watermark counts as none, and the
            // earlier result is returned unchanged.
            if (page.Watermark == null || Equals(page.Watermark, DefaultWatermark))
            {
                return result;
            }
            // The bitmap covers the page minus its margins; the document-unit sizes are converted
            // to pixels and rounded up, so a width of 100.2 pixels gives a 101-pixel-wide bitmap
            // and no fraction is cut off.
            var rectangle = RectF.DeflateRect(new RectangleF(PointF.Empty, page.PageSize), page.MarginsF);
            var bitmap = new Bitmap(DocToCeiledPixel(rectangle.Width), DocToCeiledPixel(rectangle.Height));
            using (var graphics = new ImageGraphics(bitmap, new PrintingSystem() { }))
            {
                // Drawing in document units lets the origin-based rectangle of the printable size
                // map onto the pixel bitmap through the graphics unit.
                graphics.PageUnit = GraphicsUnit.Document;
                DrawPageWaterMark(graphics, page, new RectangleF(PointF.Empty, rectangle.Size));
            }
            return new ImageResource(bitmap);
        }

        /// <summary>
        /// Draws only the image part of the watermark, made semi-transparent, laid out by
        /// ImageViewMode; a watermark without an image draws nothing, and so does any mode other
        /// than Clip, Stretch and Zoom.
        /// </summary>
        static void DrawPageWaterMark(IGraphics gr, Page page, RectangleF rect)
        {
            if (page.Watermark.Image == null) return;
            // ImageTransparency becomes an alpha multiplier: 0 keeps the image opaque, 255 gives
            // 0, and 51 gives 1 - 51/255 = 0.8.
            using (var watermark = CreateTransparentBitmap(page.Watermark.Image, 1f - (float)page.Watermark.ImageTransparency / (float)byte.MaxValue))
            using (var stream = new MemoryStream())
            {
                // The bitmap goes through a PNG stream because the IGraphics calls take a DXImage;
                // PNG keeps the alpha channel set above.
                watermark.Save(stream, ImageFormat.Png);
                using (DXImage img = DXImage.Create(stream))
                {
                    // clientRect is the watermark's own size converted from pixels to document
                    // units, placed at the origin of rect.
                    var clientRect = new Rectangle(Point.Round(rect.Location), Size.Round(GraphicsUnitConverter.PixelToDoc(watermark.Size)));
                    switch (page.Watermark.ImageViewMode)
                    {
                        case ImageViewMode.Clip:
                            // The previous clip is restored in finally, so later drawing is not
                            // limited to rect even if drawing the watermark throws.
                            var clip = gr.ClipBounds;
                            gr.ClipBounds = rect;
                            try
                            {
                                if (!page.Watermark.ImageTiling)
                                {
                                    gr.DrawImage(img, RectHelper.AlignRectangleF(clientRect, rect, page.Watermark.ImageAlign));
                                }
                                else
                                {
                                    // Tiling in Clip mode uses a fixed scale of 300 /
                                    // GraphicsDpi.Pixel, whatever the page size.
                                    DrawTileImage(gr, img, 300f /*页面上给的image画布像素点*/ / GraphicsDpi.Pixel, rect);
                                }
                            }
                            finally
                            {
                                gr.ClipBounds = clip;
                            }
                            break;
                        case ImageViewMode.Stretch:
                            gr.DrawImage(img, rect);
                            break;
                        case ImageViewMode.Zoom:
                            // With tiling, Zoom multiplies the fit scale by the same 300 /
                            // GraphicsDpi.Pixel factor; without tiling the image is fitted into
                            // rect with its aspect ratio kept and centred.
                            if (page.Watermark.ImageTiling)
                            {
                                var scale = GetAdjustedScale(rect.Size, clientRect.Size) *
                                            300f /*页面上给的image画布像素点*/ / GraphicsDpi.Pixel;
                                DrawTileImage(gr, img, scale, rect);
                            }
                            else
                            {
                                var size = GetAdjustedSize(rect.Size, clientRect.Size);
                                gr.DrawImage(img, RectHelper.AlignRectangleF(new Rectangle(Point.Empty, size), rect, ContentAlignment.MiddleCenter));
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the image through a colour matrix that leaves red, green and blue unchanged and
        /// multiplies alpha by tpVal, returning a new bitmap that the caller owns; null input
        /// returns null.
        /// </summary>
        public static Bitmap CreateTransparentBitmap(Image original, float tpVal)
        {
            if (original == null) return null;
            var matrix = new float[][] { new float[] { 1, 0, 0, 0, 0 }, new float[] { 0, 1, 0, 0, 0 }, new float[] { 0, 0, 1, 0, 0 }, new float[] { 0, 0, 0, tpVal, 0 }, new float[] { 0, 0, 0, 0, 1 } };
            var attributes = new ImageAttributes();
            attributes.SetColorMatrix(new ColorMatrix(matrix), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            Bitmap result;
            try
            {
                result = new Bitmap(original.Width, original.Height);
            }
            catch
            {
                // If a bitmap of the raw pixel size cannot be created, the size is converted from
                // the image's own resolution to GraphicsDpi.Pixel and the new bitmap's resolution
                // set to match, so the copy is drawn at the converted size.
                int width = GraphicsUnitConverter.Convert(original.Width, original.HorizontalResolution, GraphicsDpi.Pixel);
                int height = GraphicsUnitConverter.Convert(original.Height, original.VerticalResolution, GraphicsDpi.Pixel);
                result = new Bitmap(width, height);
                result.SetResolution(GraphicsDpi.Pixel, GraphicsDpi.Pixel);
            }
            var gp = Graphics.FromImage(result);
            // Clearing to transparent keeps any pixels the draw below does not cover see-through.
            gp.Clear(Color.Transparent);
            gp.DrawImage(original, new Rectangle(Point.Empty, result.Size), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
            gp.Dispose();
            return result;
        }

        /// <summary>
        /// Repeats the image across dstRect at the given scale, clipped to dstRect; the transform
        /// and clip are reset in finally even if a draw throws.
        /// </summary>
        public static void DrawTileImage(IGraphics gr, DXImage image, float scale, RectangleF dstRect)
        {
            RectangleF oldBounds = gr.ClipBounds;
            gr.ClipBounds = dstRect;
            Size size = image.Size;
            // The scale is prepended and dstRect divided by it, so the loops step in unscaled
            // image units; scale 2 with dstRect (10, 20, 100, 60) gives (5, 10, 50, 30).
            gr.ScaleTransform(scale, scale, MatrixOrder.Prepend);
            dstRect.X /= scale;
            dstRect.Y /= scale;
            dstRect.Width /= scale;
            dstRect.Height /= scale;
            try
            {
                // Each step is one less than the tile size, so neighbouring tiles overlap by one
                // unit; the start position is truncated to an integer.
                for (int i = (int)dstRect.Left; i < dstRect.Right; i += size.Width - 1)
                {
                    for (int j = (int)dstRect.Top; j < dstRect.Bottom; j += size.Height - 1)
                    {
                        gr.DrawImage(image, new RectangleF(i, j, size.Width, size.Height));
                    }
                }
            }
            finally
            {
                // ResetTransform sets the identity matrix, so any transform the graphics had
                // before this call is also cleared, not only the scale added above.
                gr.ResetTransform();
                gr.ClipBounds = oldBounds;
            }
        }

        /// <summary>
        /// Returns the largest uniform scale at which size fits inside baseSize: a base of 200x100
        /// and a size of 50x50 give min(4, 2) = 2.
        /// </summary>
        public static float GetAdjustedScale(SizeF baseSize, SizeF size)
        {
            return Math.Min(baseSize.Width / size.Width, baseSize.Height / size.Height);
        }

        /// <summary>
        /// Applies that scale to both sides and rounds, so 50x50 fitted into 200x100 becomes
        /// 100x100.
        /// </summary>
        public static Size GetAdjustedSize(SizeF baseSize, SizeF size)
        {
            float adjustedScale = GetAdjustedScale(baseSize, size);
            return Size.Round(new SizeF(adjustedScale * size.Width, adjustedScale * size.Height));
        }

        private static int DocToCeiledPixel(float value)
        {
            return (int)Math.Ceiling(GraphicsUnitConverter.Convert(value, GraphicsDpi.Document, GraphicsDpi.Pixel));
        }

        private static RectangleF DocToPixel(RectangleF value)
        {
            return GraphicsUnitConverter.Convert(value, GraphicsDpi.Document, GraphicsDpi.Pixel);
        }
        /// <summary>
        /// Compared with page.Watermark through Equals to tell an unset watermark from a real one.
        /// </summary>
        private static readonly PageWatermark DefaultWatermark = new Watermark();

        [Description("推荐使用StringBuilder进行导出，性能更优")]
        public void Export(Stream stream, Page page, int pageNumber, int pageCount, XamlCompatibility compatibility, string targetAssemblyName)
        {
            // The stream overload leaves StrXml null, so Export(param) writes to the stream, keeps
            // the BOM and flushes at the end.
            XamlExportParam exportParam = new XamlExportParam();
            exportParam.Stream = stream;
            exportParam.Page = page;
            exportParam.PageNumber = pageNumber;
            exportParam.PageCount = pageCount;
            exportParam.Compatibility = compatibility;
            exportParam.TargetAssemblyName = targetAssemblyName;
            exportParam.IsRemoveBom = false;
            this.Export(exportParam);
        }

        public void Export(StringBuilder strXml, Page page, int pageNumber, int pageCount, XamlCompatibility compatibility, string targetAssemblyName)
        {
            // The StringBuilder overload sets StrXml, which takes priority in Export(param); no
            // flush is done for this output.
            XamlExportParam exportParam = new XamlExportParam();
            exportParam.StrXml = strXml;
            exportParam.Page = page;
            exportParam.PageNumber = pageNumber;
            exportParam.PageCount = pageCount;
            exportParam.Compatibility = compatibility;
            exportParam.TargetAssemblyName = targetAssemblyName;
            exportParam.IsRemoveBom = false;
            this.Export(exportParam);
        }

        /// <summary>
        /// Builds the writer and a new context with an empty ResourceCache and ResourceMap, then
        /// runs CollectStyles before WriteBricks; the second pass receives the context the first
        /// pass filled, so the order must not change.
        /// </summary>
        public void Export(XamlExportParam param)
        {
            XamlWriter writer = null;
            try
            {
                // When both StrXml and Stream are set, StrXml wins.
                if (param.StrXml != null)
                {
                    writer = new XamlWriter(param.StrXml, param.IsRemoveBom);
                }
                else
                {
                    writer = new XamlWriter(param.Stream, param.IsRemoveBom);
                }
                var exportContext = new XamlExportContext(new XamlExportContextParam()
                {
                    PageNumber = param.PageNumber,
                    PageCount = param.PageCount,
                    ResourceCache = new ResourceCache(),
                    ResourceMap = new ResourceMap(),
                    Compatibility = param.Compatibility,
                    TargetAssemblyName = param.TargetAssemblyName,
                    StaticResource = StaticResource,
                    PrintCacheManager = PrintCacheManager,
                }); ;

                CollectStyles(param.Page, exportContext);
                // Writing starts at the page's own location, clipped to the page rectangle, with
                // an empty export clip.
                WriteBricks(writer, param.Page, exportContext, param.Page.Location, param.Page.Rect, RectangleF.Empty);
                // Only stream output is flushed; the writer is disposed in finally in either case.
                if (param.Stream != null) writer.Flush();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (null != writer)
                    writer.Dispose();
            }
        }

        /// <summary>
        /// Each VisualBrick gets a border style built from border width, border colour, sides, back
        /// colour and padding, and the returned id is stored under that brick.
        /// </summary>
        void RegisterBorderStyle(BrickBase brick, XamlExportContext exportContext)
        {
            VisualBrick visualBrick = brick as VisualBrick;
            if (visualBrick != null)
            {
                // TextValue goes into the style only as a marker; for a KDImageBrick the
                // BorderWidthArray takes its place.
                var textValue = (object)visualBrick.TextValue; // 放点标记用
                if (visualBrick is KDImageBrick) textValue = (visualBrick as KDImageBrick).BorderWidthArray;
                var borderStyle = new XamlBorderStyle(visualBrick.Style.BorderWidth,
                                                      visualBrick.BorderColor,
                                                      visualBrick.Style.Sides,
                                                      visualBrick.Style.BackColor,
                                                      visualBrick.Style.Padding, textValue);
                string resourceId = exportContext.ResourceCache.RegisterBorderStyle(borderStyle);
                exportContext.ResourceMap.BorderStylesDictionary[visualBrick] = resourceId;
            }
        }

        /// <summary>
        /// Picks the cache registry by brick kind: the page's watermark bitmap, a KDImageBrick
        /// marked LastActualPrint, or an ordinary image; the id is stored under the brick in every
        /// case.
        /// </summary>
        static void RegisterImage(BrickBase brick, XamlExportContext exportContext)
        {
            var imageResource = CreateImageResource(brick, exportContext.PageNumber, exportContext.PageCount);
            if (imageResource != null)
            {
                string resourceId = string.Empty;
                if (brick is Page) resourceId = exportContext.ResourceCache.RegisterWatermarkImageResource(imageResource);
                else if (brick is KDImageBrick && (brick as KDImageBrick).LastActualPrint) resourceId = exportContext.ResourceCache.RegisterLastActualPrintImageResource(imageResource);
                else resourceId = exportContext.ResourceCache.RegisterImageResource(imageResource);
                exportContext.ResourceMap.ImageResourcesDictionary[brick] = resourceId;
            }
        }

        /// <summary>
        /// Line bricks get a style of fore colour, line width and a dash pattern derived from their
        /// line style by LinkBrickExt.
        /// </summary>
        static void RegisterLineStyle(BrickBase brick, XamlExportContext exportContext)
        {
            LineBrick lineBrick = brick as LineBrick;
            if (lineBrick != null)
            {
                var lineStyle = new XamlLineStyle(lineBrick.Style.ForeColor,
                                                  lineBrick.LineWidth,
                                                  LinkBrickExt.GetDashPattern(lineBrick, lineBrick.LineStyle));
                string resourceId = exportContext.ResourceCache.RegisterLineStyle(lineStyle);
                exportContext.ResourceMap.LineStylesDictionary[lineBrick] = resourceId;
            }
        }

        /// <summary>
        /// Registers a text block style for each TextBrick, with the distributed-alignment flag
        /// that only a KDTextBrick can set; bricks flagged for special handling also get a shared
        /// transparent border style and a hidden text style, unless XamlExporterNonClient is true.
        /// </summary>
        void RegisterTextBlockStyle(BrickBase brick, XamlExportContext exportContext)
        {
            TextBrick textBrick = brick as TextBrick;
            if (textBrick != null)
            {
                // 是否需要两端对齐
                bool isDistributed = false;
                if (textBrick is KDTextBrick)
                {
                    var kdTextBrick = textBrick as KDTextBrick;
                    isDistributed = kdTextBrick.IsDistributed;
                }

                var textBlockStyle = new XamlTextBlockStyle(textBrick.Font,
                                                            textBrick.Style.TextAlignment,
                                                            textBrick.Style.ForeColor,
                                                            textBrick.StringFormat.FormatFlags);
                // 设置两端对齐
                textBlockStyle.IsDistributed = isDistributed;
                string resourceId = exportContext.ResourceCache.RegisterTextBlockStyle(textBlockStyle);
                exportContext.ResourceMap.TextBlockStylesDictionary[textBrick] = resourceId;

                // 处理转为xaml的在console端报公式错误问题，已知原因是因为手写签bricktextbrick转成文本后，字符长度超过边框长度引起，所有需特殊处理（只针对静态化外场景，非静态化场景，非单据模版方案件场景）
                if (DevContorlExtension.IsTextBrickNeedSpecialHandler(textBrick) && !XamlExporterNonClient)
                {
                    // The transparent border style is registered once per export context; later
                    // bricks reuse the stored key.
                    if (string.IsNullOrEmpty(exportContext.ResourceMap.TransparentBorderStyleKey))
                    {
                        var borderStyle = new XamlBorderStyle(0.0f,
                            Color.Transparent,
                            BorderSide.None,
                            Color.Transparent,
                            new PaddingInfo(0, 0, 0, 0),
                            null);
                        var tranBorderResId = exportContext.ResourceCache.RegisterBorderStyle(borderStyle);
                        exportContext.ResourceMap.SetTransparentBorderStyleKey(tranBorderResId);
                    } // 设置透明边框属性，这里是会被汇集统一提取的

                    // 样式是可以共用，只要文字信息一致
                    var styleKey = $"{textBrick.Style.Font.FontFamily.Name}_{textBrick.Style.Font.Size}_{textBrick.Style.Font.Bold}_{textBrick.Style.Font.Italic}_" +
                                   $"{textBrick.Style.Font.Strikeout}_{textBrick.Style.Font.Unit}_{textBrick.Style.ForeColor}_{textBrick.StringFormat.FormatFlags}";
                    if (!exportContext.ResourceMap.TextStyleContainsKey(styleKey))
                    {
                        // The hidden style always uses MiddleLeft, whatever the brick's own
                        // alignment.
                        var kHiddenStyle = new XamlTextBlockStyle(textBrick.Style.Font,
                            TextAlignment.MiddleLeft,
                            textBrick.Style.ForeColor,
                            textBrick.Style.StringFormat.FormatFlags);
                        var textResId = exportContext.ResourceCache.RegisterTextBlockStyle(kHiddenStyle);
                        exportContext.ResourceMap.SetTextStyle(styleKey, textResId);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the brick's opening element through its exporter, recurses into the children,
        /// then closes the element only if the exporter allows children, so children are nested
        /// inside their parent; a brick with no exporter just passes its children through.
        /// </summary>
        private void WriteBricks(XamlWriter writer, BrickBase brick, XamlExportContext exportContext, PointF offset, RectangleF clipRect, RectangleF exportBrickClipRect, int deep = 1)
        {
            var exporter = BrickXamlExporterFactory.CreateExporter(brick);
            if (exporter != null)
            {
                // The exporter gets this instance's config and client flag before it writes.
                exporter.ConfigInstance = ConfigInstance;
                exporter.XamlExporterNonClient = XamlExporterNonClient;
                exporter.WriteBrickToXaml(writer, brick, exportContext, exportBrickClipRect);
            }
            var bricks = brick is Brick && ((Brick)brick).Bricks != EmptyBrickCollection.Instance ?
                    ((Brick)brick).Bricks : // 原老单据打印,亦可开发者简单放个Brick.Bricks集合内容的情况下
                    DevContorlExtension.BrickInnerList(brick);
            BrickIterator iterator = new BrickIterator(bricks, offset, clipRect);
            while (iterator.MoveNext())
            {
                var tf = DevContorlExtension.BrickInnerOffset(iterator.CurrentBrick); // BOS的控件偏移不一定在(0,0)处
                // A child's absolute position is the iterator offset plus its location plus its
                // inner offset: offset (10, 20), location (5, 5) and inner offset (0, 2) give (15,
                // 27).
                var x = iterator.Offset.X + iterator.CurrentBrick.Location.X + tf.X;
                var y = iterator.Offset.Y + iterator.CurrentBrick.Location.Y + tf.Y;
                var offsetVariable = new PointF(x, y);
                var currentBrickRectangle = iterator.CurrentBrickRectangle;
                if (!iterator.CurrentClipRectangle.IsEmpty)
                {
                    clipRect.Intersect(iterator.CurrentClipRectangle);
                }
                var currDepth = deep;
                // Each child is written with its own rectangle as clipRect and the iterator's
                // current clip as its export clip, both taken in this iteration.
                RecursionLimitUtils.Run(ref currDepth, 100, () => WriteBricks(writer, iterator.CurrentBrick, exportContext, offsetVariable, currentBrickRectangle, iterator.CurrentClipRectangle, currDepth), "XamlExporter.WriteBricks", null);
            }
            if (exporter != null && exporter.CanBrickHaveChildren())
            {
                writer.WriteEndElement();
            }
        }
    }
}
