/*
 * Renders an ImageCell as print bricks. Paint picks the source image. CreateImageBrick builds a
 * KDImageBrick placed and sized by the cell's Zoom mode, and PaintBorders copies the style's four
 * border sides onto it. The brick then goes to ControlDrawHandler.DrawBrick and is disposed. When
 * the cell has a static resource key and the painter info carries a StaticResource, the picture
 * comes from that resource's design image, with a stored runtime image reused if present;
 * otherwise the cell's own image is drawn. With no image at all, DrawTextBrick prints the cell's
 * NullOutPutText with the same placement and borders. ZoomPicture builds the fitted, centred
 * bitmap used by the ZOOM_PICSCALE mode.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Log;

using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.DevExtend;
using CommonUtil = Kingdee.BOS.NotePrinting.Util.CommonUtil;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    /// <summary>
    /// 图片的视图展示
    /// </summary>
    public class ImageCellView : BasicPainterView
    {
        /// <summary>
        /// Single shared instance handed out by createPainterView; ImageCellView declares no
        /// instance fields of its own, so every image cell is painted through this one object.
        /// </summary>
        protected static ImageCellView imageUI = new ImageCellView();

        public ImageCellView()
        {
        }

        public static BasicPainterView createPainterView()
        {
            // Returns the shared instance rather than creating a view per call.
            return imageUI;
        }

        /// <summary>
        /// 对图片进行展示
        /// 根据图片的缩放方式进行展示，无图片时输出替代文本
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="painter">展示的对象IPainter(ImageCell)</param>
        /// <param name="graInfo">打印的参数信息</param>
        public override void Paint(Graphics g, Component.IPainter painter, Component.PainterInfo graInfo)
        {
            // Painters that are not an ImageCell are ignored and nothing is drawn.
            ImageCell imageCell = painter as ImageCell;
            if (imageCell == null) return;
            // The cell's own image is drawn directly for dynamic pictures and is the fallback
            // design image for static ones.
            Image backupImage = imageCell.getImage();

            // autoHeight is true only when the painter supports adjust-height rendering and has it
            // switched on; CreateImageBrick then treats it like ZOOM_ORIGINAL whatever the zoom
            // mode.
            bool autoHeight = false;
            if (painter is IAdjustHeightRenderSupport)
            {
                if (((IAdjustHeightRenderSupport)painter).IsUseAdjustHeightRender())
                {
                    autoHeight = true;
                }
            }

            //静态图片
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(imageCell.StaticResKey) && (graInfo.StaticRes != null))
            {
                // Starts from the shared static resource; when a cache manager and a template id
                // are both present, that template's own resource replaces it, so the key is looked
                // up per template.
                StaticResource res = graInfo.StaticRes;
                if (graInfo.PrintCacheManager != null && !string.IsNullOrEmpty(imageCell.TemplateId))
                {
                    res = graInfo.PrintCacheManager.GetResourceByTemplateId(imageCell.TemplateId);
                }

                Image designImg = null;
                Image runtimeImg = null;
                // The runtime image is the processed copy stored on an earlier paint; passing it
                // to CreateImageBrick lets ZOOM_NONE and ZOOM_PICSCALE reuse it instead of
                // cropping or resizing again.
                if (res.RuntimeImageContainsKey(imageCell.StaticResKey))
                {
                    runtimeImg = res.GetRuntimeImage(imageCell.StaticResKey);
                }
                if (res.DesignImageContainsKey(imageCell.StaticResKey))
                {
                    designImg = res.GetDesignImage(imageCell.StaticResKey);
                }

                // A key with no design entry falls back to the cell's image, so a static cell
                // still prints its own picture.
                if (designImg == null)
                {
                    designImg = backupImage;
                }

                if (designImg != null)
                {
                    bool cacheImage;
                    // cacheImage comes back true only for autoHeight, ZOOM_ORIGINAL and
                    // ZOOM_SCALE; ZOOM_NONE and ZOOM_PICSCALE leave it false.
                    KDImageBrick b = CreateImageBrick(designImg, runtimeImg, imageCell, graInfo, autoHeight, true, out cacheImage);
                    try
                    {
                        //该图片没有被缓存，附加到模板资源上。
                        if (cacheImage)
                        {
                            //添加图片时，因为处理时会因为设计需求将原有图片进行放大或缩小时，需要保存原始图片供再处理。
                            if (runtimeImg == null)
                                res.SetRuntimeImage(imageCell.StaticResKey, b.Image);
                            // In both caching cases b.Image is still the image passed in, so the
                            // runtime entry written just above holds designImg unchanged; an
                            // existing runtime entry is never overwritten.
                            b.TemplateId = imageCell.TemplateId;
                            b.StaticResKey = imageCell.StaticResKey;
                        }
                        // Drawing happens inside the try so the finally can dispose the brick
                        // right after it has been drawn.
                        Framework.Handler.ControlDrawHandler.DrawBrick(graInfo, painter, b);
                    }
                    finally
                    {
                        if (b != null)
                            b.Dispose();
                    }
                }
                else
                {
                    // Reached only when neither the resource nor the cell supplies a design image;
                    // a runtime image on its own is not drawn.
                    DrawTextBrick(imageCell, graInfo);
                }
            }
            else if (backupImage != null)
            {
                // Dynamic picture: no runtime image is passed and isStaticPic is false, so the
                // cacheImage result is ignored and nothing is stored.
                bool cacheImage;
                //动态图片
                using (KDImageBrick b = CreateImageBrick(backupImage, null, imageCell, graInfo, autoHeight, false, out cacheImage))
                {
                    Framework.Handler.ControlDrawHandler.DrawBrick(graInfo, painter, b);
                }
            }
            else
            {
                // Neither a usable static key nor a cell image exists, so the replacement text is
                // printed.
                DrawTextBrick(imageCell, graInfo);
            }
        }

        // 创建图片输出

        /// <summary>
        /// BeforeImage = Zoom图
        /// PicAfterImage = 裁切图片或改变大小的图片
        /// StaticPicAfterImage = 静态预处理图，预览后的图片放入临时内存中供界面调用。
        /// afterImage = Style.Zoom
        /// 1.丢失图片自动取消zoom，使用图片大小。
        /// 2.picture.Image,打印显示图片时使用。
        /// </summary>
        private KDImageBrick CreateImageBrick(Image beforeImage, Image afterImage, ImageCell imageCell, PainterInfo painterInfo, bool autoHeight, bool isStaticPic, out bool cacheImage)
        {
            // Stays false unless a branch below sets it, so ZOOM_NONE, ZOOM_PICSCALE and any other
            // zoom value report no caching.
            cacheImage = false;
            // The bounds are in pixels and only their width and height are used; the position
            // comes from the painter info offsets.
            RectangleF rect = imageCell.getPainterBounds();
            Style style = imageCell.Style;
            if (style == null)
            {
                // A cell without a style gets an empty style so background and border lookups
                // still have a target.
                style = Styles.getStyle(Styles.getEmptySA());
            }

            // Offsets and size are converted from pixels to the document units the brick uses.
            PointF offLocation = GraphicsUnitConverter.PixelToDoc(new PointF(painterInfo.offsetX, painterInfo.offsetY));
            SizeF size = GraphicsUnitConverter.PixelToDoc(new SizeF(rect.Width, rect.Height));
            Zoom zoom = (Zoom)((ImageCell)imageCell).getScale();

            // Cell box in document units. ZOOM_SCALE and ZOOM_PICSCALE use it as the brick
            // rectangle, and ZOOM_PICSCALE truncates its width and height to int as the target
            // bitmap size.
            RectangleF picRectangle1 = new RectangleF(offLocation, size);

            // 创建图片输出
            KDImageBrick brickImage = new KDImageBrick();
            // Default content and geometry; ZOOM_NONE and ZOOM_PICSCALE replace the image, and
            // most modes replace the size.
            brickImage.Image = beforeImage;
            brickImage.BackColor = style.getBackground();
            brickImage.Location = offLocation;
            brickImage.Size = size;
            brickImage.Sides = BorderSide.None;
            brickImage.TemplateId = imageCell.TemplateId;

            // LastActualPrint is set only when the cell flag is on and the cell's parent is a Page
            // component.
            if (imageCell.GetLastActualPrint() && imageCell.getParent() is Ctrl.Print.UI.Component.Page)
                brickImage.LastActualPrint = true;

            bool useParentBorderStyle = false;
            // Borders are applied before the zoom branches. useParentBorderStyle comes back true
            // when the border was taken from the parent container.
            PaintBorders(brickImage, imageCell, style, painterInfo, ref useParentBorderStyle);
            if (useParentBorderStyle)
            {
                // With a parent border, the cell's original size is kept beside Size, because the
                // branches below may change Size to the image's size.
                brickImage.UseOriginalSize = true;
                brickImage.OriginalSize = GraphicsUnitConverter.PixelToDoc(new SizeF(rect.Width, rect.Height));
            }

            // Natural size: a 200×100 pixel image gives a brick of PixelToDoc(200,100) wherever
            // the cell bounds lie.
            if (autoHeight || zoom == Zoom.ZOOM_ORIGINAL)
            {
                brickImage.Location = offLocation;
                brickImage.Size = GraphicsUnitConverter.PixelToDoc(new SizeF(beforeImage.Size));
                cacheImage = true;
            }
            else if (zoom == Zoom.ZOOM_SCALE)
            {
                // The unmodified image is given the whole cell box.
                brickImage.Rect = picRectangle1;
                cacheImage = true;
            }
            else if (zoom == Zoom.ZOOM_NONE)// 丢失图片自动取消zoom，使用图片大小
            {
                bool cacheAfterImage = false;
                //图片裁剪
                if (afterImage == null)
                {
                    // Without a stored processed image, the image is cropped: r starts at the
                    // image origin and takes the cell's pixel width and height.
                    afterImage = beforeImage;
                    GraphicsUnit gu = GraphicsUnit.Pixel;
                    RectangleF tmprect = beforeImage.GetBounds(ref gu);
                    RectangleF r = new RectangleF(tmprect.X, tmprect.Y, rect.Width, rect.Height);
                    // The source is copied into a Bitmap so Clone can take a region in its pixel
                    // format; the clones outlive this using block and become afterImage.
                    using (Bitmap bitmap = new Bitmap(beforeImage))
                    {
                        // Crop when the cell is smaller in either direction, clamping the larger
                        // direction to the image. Example: a 300×200 image in a 250×400 cell gives
                        // r = 250×400, height clamped to 200, so a 250×200 top-left piece is kept.
                        if (r.Width < bitmap.Width || r.Height < bitmap.Height)
                        {
                            if (r.Width > bitmap.Width)
                                r.Width = bitmap.Width;
                            if (r.Height > bitmap.Height)
                                r.Height = bitmap.Height;

                            Bitmap returnValue = bitmap.Clone(r, bitmap.PixelFormat);
                            afterImage = returnValue;
                        }
                        else
                        {
                            // The cell holds the whole image, so a full-size copy is taken
                            // instead.
                            Bitmap returnValue = bitmap.Clone(tmprect, bitmap.PixelFormat);
                            afterImage = returnValue;
                        }
                    }
                    // Marks afterImage as created in this call rather than taken from the
                    // resource.
                    cacheAfterImage = true;
                }

                //静态图片赋值/系统打印，会因为clone的无法释放而导致内存问题，故预览时调用默认处理方法。
                if (isStaticPic)
                {
                    // A crop made here is used as is; a runtime image passed in from the resource
                    // is cloned, so the brick does not hold the cached instance itself.
                    if (cacheAfterImage)
                    {
                        //工作流自动打印时不过预览，chenckClone为false时造成Image不被释放。
                        brickImage.Image = afterImage;
                    }
                    else
                    {
                        Image tmpImg = afterImage.Clone() as Image;
                        brickImage.Image = tmpImg;
                    }
                }
                else
                {
                    // Dynamic pictures always arrive here with a fresh crop, which the brick takes
                    // directly.
                    brickImage.Image = afterImage;
                }

                // Normal size mode draws the image unscaled, and the brick is sized to that image,
                // so it is no larger than the cell in either direction unless the whole image was
                // kept.
                brickImage.SizeMode = DevExpress.XtraPrinting.ImageSizeMode.Normal;
                brickImage.Size = GraphicsUnitConverter.PixelToDoc(new SizeF(brickImage.Image.Size));
            }
            else if (zoom == Zoom.ZOOM_PICSCALE)// 丢失图片自动取消zoom，使用矩形大小拉伸
            {
                // 图片缩放大小
                if (afterImage == null)
                {
                    // Builds a bitmap of the cell's size with the image fitted and centred inside
                    // it; a stored runtime image skips this step.
                    afterImage = ZoomPicture(beforeImage, (int)picRectangle1.Width, (int)picRectangle1.Height, imageCell.UsedWhiteBackground);
                }
                brickImage.Image = afterImage;// 缩放后的图片和，处理后的图片不一样
                // The brick covers the cell box, which matches the prepared bitmap's dimensions.
                brickImage.Rect = picRectangle1;
            }

            // The caller owns the returned brick and disposes it after drawing.
            return brickImage;
        }

        // 无图片时输出替代文本
        private void DrawTextBrick(ImageCell imageCell, PainterInfo painterInfo)
        {
            // Same placement as CreateImageBrick, so the text occupies the box the picture would
            // have.
            RectangleF rect = imageCell.getPainterBounds();
            Style style = imageCell.Style;
            if (style == null)
            {
                style = Styles.getStyle(Styles.getEmptySA());
            }

            PointF offLocation = GraphicsUnitConverter.PixelToDoc(new PointF(painterInfo.offsetX, painterInfo.offsetY));
            SizeF size = GraphicsUnitConverter.PixelToDoc(new SizeF(rect.Width, rect.Height));
            using (KDTextBrick brick = new KDTextBrick())
            {
                brick.Location = offLocation;
                brick.Size = size;
                brick.BackColor = style.getBackground();
                // The cell's replacement text is printed with the style's background, font and
                // font colour.
                brick.Text = imageCell.NullOutPutText;

                // 对齐
                HorizontalAlignment h = style.getHorizontalAlign();
                VerticalAlignment v = style.getVerticalAlign();

                // Only TOP and BOTTOM map explicitly; any other vertical value centres the text.
                if (v == VerticalAlignment.TOP)
                    brick.VertAlignment = VertAlignment.Top;
                else if (v == VerticalAlignment.BOTTOM)
                    brick.VertAlignment = VertAlignment.Bottom;
                else
                    brick.VertAlignment = VertAlignment.Center;// default

                // Only LEFT and RIGHT map to Near and Far; any other horizontal value centres.
                if (h == HorizontalAlignment.LEFT)
                    brick.HorzAlignment = DevExpress.Utils.HorzAlignment.Near;
                else if (h == HorizontalAlignment.RIGHT)
                    brick.HorzAlignment = DevExpress.Utils.HorzAlignment.Far;
                else
                    brick.HorzAlignment = DevExpress.Utils.HorzAlignment.Center;// default

                brick.Style.Font = style.getKDFont();
                brick.Style.ForeColor = style.getFontColor();

                bool useParentBorderStyle = false;
                // The text brick gets the same border handling as an image brick; the
                // parent-border flag is not read here because this brick's size never changes.
                PaintBorders(brick, imageCell, style, painterInfo, ref useParentBorderStyle);
                // Drawn inside the using block, so the brick is disposed straight after drawing.
                Framework.Handler.ControlDrawHandler.DrawBrick(painterInfo, imageCell, brick);
            }


        }

        /// <summary>
        /// 边框线条绘制
        /// </summary>
        private BorderSide PaintBorders(VisualBrick brick, IPainter painter, Style style, PainterInfo painterInfo, ref bool useParentBorderStyle)
        {
            // Each side's width, ARGB colour string and dash string go into arrays indexed 0 left,
            // 1 top, 2 right, 3 bottom; sides without a line keep 0 or null.
            LineStyle ls = null;
            BorderSide side = BorderSide.None;
            int borderWidth = 0;
            Color borderColor = Color.Empty;

            ls = style.getBorderLineStyle(Position.LEFT);
            int[] tlBorders = new int[4];
            //TextBrick边框 部分边框设置时 绘制的边框上的颜色 合并StrokeColor的排布下标 values[0] = this.Style.BorderColor.R;失败后调整为string
            string[] tlStrokeColor = new string[4];
            //TextBrick边框
            string[] strokeDashes = new string[4];
            // A side counts only when its line style exists and is not NULL_LINE.
            if (ls != null && ls != LineStyle.NULL_LINE)
            {
                side |= BorderSide.Left;
                // borderWidth and borderColor are overwritten side by side, so after all four
                // checks they hold the last present side in the order left, top, right, bottom; a
                // left width of 1 with a bottom width of 3 leaves 3.
                borderWidth = style.getBorderLineStyle(Position.LEFT).getWidth();
                borderColor = style.getBorderColor(Position.LEFT);
                //短线
                tlStrokeColor[0] = CommonUtil.GetColorARGBValue(borderColor);
                PenStyle ps = style.getBorderPenStyle(Position.LEFT);
                if (ps != null)
                {
                    strokeDashes[0] = ps.getDashStringWithSplit();
                }
                tlBorders[0] = borderWidth;
            }

            ls = style.getBorderLineStyle(Position.TOP);
            if (ls != null && ls != LineStyle.NULL_LINE)
            {
                side |= BorderSide.Top;
                borderWidth = style.getBorderLineStyle(Position.TOP).getWidth();
                borderColor = style.getBorderColor(Position.TOP);
                tlStrokeColor[1] = CommonUtil.GetColorARGBValue(borderColor);
                PenStyle ps = style.getBorderPenStyle(Position.TOP);
                if (ps != null)
                {
                    strokeDashes[1] = ps.getDashStringWithSplit();
                }
                tlBorders[1] = borderWidth;
            }

            ls = style.getBorderLineStyle(Position.RIGHT);
            if (ls != null && ls != LineStyle.NULL_LINE)
            {
                side |= BorderSide.Right;
                borderWidth = style.getBorderLineStyle(Position.RIGHT).getWidth();
                borderColor = style.getBorderColor(Position.RIGHT);
                tlStrokeColor[2] = CommonUtil.GetColorARGBValue(borderColor);
                PenStyle ps = style.getBorderPenStyle(Position.RIGHT);
                if (ps != null)
                {
                    strokeDashes[2] = ps.getDashStringWithSplit();
                }
                tlBorders[2] = borderWidth;
            }

            ls = style.getBorderLineStyle(Position.BOTTOM);
            if (ls != null && ls != LineStyle.NULL_LINE)
            {
                side |= BorderSide.Bottom;
                borderWidth = style.getBorderLineStyle(Position.BOTTOM).getWidth();
                borderColor = style.getBorderColor(Position.BOTTOM);
                tlStrokeColor[3] = CommonUtil.GetColorARGBValue(borderColor);
                PenStyle ps = style.getBorderPenStyle(Position.BOTTOM);
                if (ps != null)
                {
                    strokeDashes[3] = ps.getDashStringWithSplit();
                }
                tlBorders[3] = borderWidth;
            }

            // The parent border is used only when borderWidth is 0 (no side present, or the last
            // present side has width 0), the runtime config enables it, the painter fills both
            // directions and the parent has a border property.
            if (borderWidth == 0 && painterInfo != null && painterInfo.ConfigInstance != null
                && Framework.Config.RuntimeConfigArgUtil.ControlUseParentBorderStyle(painterInfo.ConfigInstance) && painter != null
                && painter.IsHorizontalFill && painter.IsVerticalFill && painter.ParentBorderProperty != null)
            {
                brick.Style.BorderWidth = painter.ParentBorderProperty.BorderWidth;
                // The parent's sides and colour are used only where the cell defined none; its
                // width is always taken.
                if (side == BorderSide.None)
                    brick.Style.Sides = painter.ParentBorderProperty.Sides;
                if (borderColor == Color.Empty)
                    brick.Style.BorderColor = painter.ParentBorderProperty.BorderColor;
                if (brick is KDTextBrick)
                {
                    KDTextBrick ktb = brick as KDTextBrick;
                    ktb.StrokeColorArray = painter.ParentBorderProperty.StrokeColorArray;
                    ktb.StrokeDashArray = painter.ParentBorderProperty.StrokeDashArray;
                }
                else if (brick is KDImageBrick)
                {
                    KDImageBrick ktb = brick as KDImageBrick;
                    ktb.StrokeColorArray = painter.ParentBorderProperty.StrokeColorArray;
                    ktb.StrokeDashArray = painter.ParentBorderProperty.StrokeDashArray;
                }
                // Tells CreateImageBrick to keep the original size; the early return skips writing
                // the cell's own per-side arrays.
                useParentBorderStyle = true;

                return side;
            }

            // The brick-level width and colour are the last present side's values.
            brick.Style.Sides = side;
            brick.Style.BorderWidth = borderWidth;
            brick.Style.BorderColor = borderColor;

            // Widths reach a text brick through TextValue and an image brick through
            // BorderWidthArray. Colours are joined with commas and dashes with '|'; null slots
            // become empty segments, so with only the top side set the colour string is ",X,,"
            // where X is the top colour.
            if (brick is KDTextBrick)
            {
                brick.TextValue = tlBorders;
                KDTextBrick ktb = brick as KDTextBrick;
                ktb.StrokeColorArray = String.Join(",", tlStrokeColor);
                ktb.StrokeDashArray = String.Join("|", strokeDashes);
            }
            else if (brick is KDImageBrick)
            {
                KDImageBrick ktb = brick as KDImageBrick;
                ktb.BorderWidthArray = tlBorders;
                ktb.StrokeColorArray = String.Join(",", tlStrokeColor);
                ktb.StrokeDashArray = String.Join("|", strokeDashes);
            }

            // Returns the sides taken from the cell's own style; the callers here ignore it.
            return side;
        }
        // 图片缩放大小
        private Image ZoomPicture(Image SourceImage, int TargetWidth, int TargetHeight)
        {
            // Convenience overload that clears the margins to transparent.
            return ZoomPicture(SourceImage, TargetWidth, TargetHeight, false);
        }

        private Image ZoomPicture(Image SourceImage, int TargetWidth, int TargetHeight, bool usedWhiteBackground)
        {
            int w, h;
            Graphics g = null;
            System.Drawing.Imaging.ImageAttributes ia = null;
            try
            {
                // The output is exactly the target size; the source is scaled to fit inside it
                // with its aspect ratio kept, then centred.
                Bitmap currImage = new Bitmap(TargetWidth, TargetHeight);// 输出图片
                currImage.SetResolution(SourceImage.HorizontalResolution, SourceImage.VerticalResolution);
                g = Graphics.FromImage(currImage);
                // This colour fills the margins left around the fitted picture.
                g.Clear(usedWhiteBackground ? Color.White : Color.Transparent);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                // SourceCopy writes source pixels, alpha included, straight over the cleared
                // background instead of blending.
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;

                ia = new System.Drawing.Imaging.ImageAttributes();
                // Mirrored wrapping keeps bicubic sampling at the image edges from pulling in
                // empty pixels.
                ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);

                // Fit by the dimension that overflows. Integer division truncates. Example: a
                // 400×200 source into 100×100 takes the last branch, giving w 100 and h 50. A
                // smaller 50×25 source also takes the last branch and is enlarged to 100×50.
                if (SourceImage.Width > TargetWidth
                    && SourceImage.Height <= TargetHeight)
                {
                    w = TargetWidth;
                    h = (w * SourceImage.Height) / SourceImage.Width;
                }
                else if (SourceImage.Width <= TargetWidth
                    && SourceImage.Height > TargetHeight)
                {
                    h = TargetHeight;
                    w = (h * SourceImage.Width) / SourceImage.Height;
                }
                else
                {
                    w = TargetWidth;
                    h = (w * SourceImage.Height) / SourceImage.Width;

                    if (h > TargetHeight)
                    {
                        h = TargetHeight;
                        w = (h * SourceImage.Width) / SourceImage.Height;
                    }
                }

                // Centres the picture; 100×50 in 100×100 gives x 0, y 25.
                int x = (TargetWidth - w) / 2;
                int y = (TargetHeight - h) / 2;

                Rectangle destinationRectangle = new Rectangle(x, y, w, h);

                g.DrawImage(SourceImage, destinationRectangle, 0, 0, SourceImage.Width, SourceImage.Height, GraphicsUnit.Pixel, ia);

                return currImage;
            }
            catch (Exception ex)
            {
                // Any failure, such as a target size of 0 from an empty cell making the Bitmap
                // constructor throw, is logged and null is returned; CreateImageBrick then assigns
                // that null as the brick image.
                Logger.Error("BOS", "ZoomPicture Error", ex);
            }
            finally
            {
                if (g != null)
                    g.Dispose();
                if (ia != null)
                    ia.Dispose();
            }
            return null;
        }
    }
}
