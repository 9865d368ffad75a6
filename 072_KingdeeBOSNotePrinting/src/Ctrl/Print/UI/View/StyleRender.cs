/*
 * Draws cell borders, backgrounds, text and images for the print view through renderer objects
 * kept in static fields and created on first use, so every caller shares the same renderers and
 * any black-and-white setting made on them. Most drawing methods return early on a null style,
 * build a RectangleF from their arguments and hand it to the matching renderer. For images, the
 * content area is the clip rectangle inset by padding plus border widths. The zoom mode then
 * chooses between cropping, stretching, an aspect-preserving fit built by ZoomPicture, or drawing
 * at native size.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    public class StyleRender
    {
        private static CellBackgroundRender cellBackRender = null;

        private static CellTextRender cellTextRender = null;

        private static BorderRender borderRender = null;

        private static BorderRender borderRender2 = null;

        /// <summary>
        /// Applies the flag to the renderers returned by getCellBackRender, getCellTextRender and
        /// getBorderRender. Because those renderers are static and reused, the setting stays in
        /// effect for all later draws through them.
        /// </summary>
        public static void setBlackWhite(bool isBlackWhite)
        {
            StyleRender.getCellBackRender().setBlackWhite(isBlackWhite);
            StyleRender.getCellTextRender().setBlackWhite(isBlackWhite);
            StyleRender.getBorderRender().setBlackWhite(isBlackWhite);
        }

        /// <summary>
        /// 渲染边框
        /// </summary>
        /// <param name="x">坐标</param>
        /// <param name="y">坐标</param>
        /// <param name="w">宽</param>
        /// <param name="h">高</param>
        /// <param name="style">样式</param>
        /// <param name="g">绘图图形</param>
        public static void drawBorders(float x, float y, float w, float h, Style style, Graphics g)
        {
            if (style == null)
            {
                return;
            }
            // Every call passes the same static borderInfo object to the renderer.
            RectangleF bounds = new RectangleF(x, y, w, h);
            getBorderRender().draw(g, bounds, borderInfo, style);
        }

        /// <summary>
        /// 渲染边框
        /// </summary>
        /// <param name="x">坐标</param>
        /// <param name="y">坐标</param>
        /// <param name="w">宽</param>
        /// <param name="h">高</param>
        /// <param name="style">样式</param>
        /// <param name="g">绘图图形</param>
        public static void drawBorders2(float x, float y, float w, float h, Style style, Graphics g)
        {
            if (style == null)
            {
                return;
            }
        }
       
        public static void drawBackground(int x, int y, int w, int h, Style style, Graphics g)
        {
            if (style == null)
            {
                return;
            }
            // The background renderer gets null in the slot where drawBorders passes borderInfo.
            getCellBackRender().draw(g, new RectangleF(x, y, w, h), null, style);
        }

        /// <summary>
        /// Convenience overloads that always draw with clipping kept on; the one without encode
        /// passes 0.
        /// </summary>
        public static void drawText(Graphics g, RectangleF clip, String text
            , Style style, int encode)
        {
            drawText(g, clip, text, style, true, encode);
        }

        public static void drawText(Graphics g, RectangleF clip, String text
            , Style style)
        {
            drawText(g, clip, text, style, true,0);
        }

        public static void drawText(Graphics g, RectangleF clip
            , String text, Style style, bool isClipStr, int encode)
        {
            // Null or empty text draws nothing, and the renderer is not touched.
            if (text == null || text == "")
                return;
            // Set on every call because the text renderer is shared: a previous call with
            // isClipStr false would otherwise leave clipping off for this one.
            getCellTextRender().setKeepClip(isClipStr);
            String newText;
            newText = text;
            // Uses the field directly; the getCellTextRender call above has already created it, so
            // it is not null here.
            cellTextRender.draw(g, clip, newText, style);
        }

        public static void drawLine(int x1, int y1, int x2, int y2, Style style
            , Graphics g)
        {
            if (style == null)
            {
                return;
            }
            LineStyle lineStyle = style.getBorderLineStyle(Position.LEFT);
            if (lineStyle.isNullBorder())
            {
            }
        }

        /// <summary>
        /// Draws img into the content area of clip, which is clip inset by padding and border
        /// widths. scale must equal one of the Zoom values converted to int; any other value draws
        /// nothing.
        /// </summary>
        public static void drawImange(Image img, Rectangle clip
            , Style style, int scale, Graphics g)
        {
            if (style == null)
            {
                return;
            }
            if (img == null)
            {
                return;
            }
            try
            {
                Rectangle rectContent = getContentBounds(clip, style);
                if (scale == Convert.ToInt32(Zoom.ZOOM_NONE))
                {
                    // ZOOM_NONE copies a region from the image's origin sized to the content area
                    // and draws it unscaled at the content's top-left, so a larger image is
                    // cropped to the area.
                    GraphicsUnit sourceunit = GraphicsUnit.Pixel;
                    RectangleF sourcerectange = img.GetBounds(ref sourceunit);
                    RectangleF destrectange = new RectangleF(sourcerectange.X, sourcerectange.Y, rectContent.Width, rectContent.Height);
                    g.DrawImage(img, rectContent.X, rectContent.Y, destrectange, GraphicsUnit.Pixel);
                }
                else if (scale == Convert.ToInt32(Zoom.ZOOM_SCALE))
                {
                    // ZOOM_SCALE stretches the whole image to the content rectangle, ignoring its
                    // aspect ratio.
                    g.DrawImage(img, rectContent);
                }
                else if (scale == Convert.ToInt32(Zoom.ZOOM_PICSCALE))
                {
                    // ZOOM_PICSCALE replaces img with a bitmap exactly the content size that holds
                    // the fitted, centred picture. A null result means ZoomPicture failed, so
                    // nothing is drawn.
                    img = ZoomPicture(img, rectContent);
                    if (img == null)
                    {
                        return;
                    }
                    GraphicsUnit sourceunit = GraphicsUnit.Pixel;
                    RectangleF sourcerectange = img.GetBounds(ref sourceunit);
                    RectangleF destrectange = new RectangleF(sourcerectange.X, sourcerectange.Y, rectContent.Width, rectContent.Height);
                    g.DrawImage(img, rectContent.X, rectContent.Y, destrectange, GraphicsUnit.Pixel);
                }
                else if (scale == Convert.ToInt32(Zoom.ZOOM_ORIGINAL))
                {
                    // ZOOM_ORIGINAL draws the whole image at its pixel size from the content's
                    // top-left, so it can extend past the content area.
                    GraphicsUnit sourceunit = GraphicsUnit.Pixel;
                    RectangleF sourcerectange = img.GetBounds(ref sourceunit);
                    g.DrawImage(img, rectContent.X, rectContent.Y, sourcerectange, GraphicsUnit.Pixel);
                }
            }
            catch (ArgumentException)
            {

            }
        }

        /// <summary>
        /// Shared border settings object passed by drawBorders on each call; it is created once
        /// when the class is initialised.
        /// </summary>
        private static Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo borderInfo = new Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo(15);

        /// <summary>
        /// Returns the content rectangle of a w×h cell relative to the cell's own origin, with each
        /// side inset by its padding plus that side's border line width. Example: padding 2 and
        /// border width 1 on every side of a 100×50 cell gives (3, 3, 94, 44).
        /// </summary>
        public static Rectangle getContentBounds(int w, int h, Style style)
        {
            Rect rect = style.getPadding();
            int padLeft = rect.getLeft();
            int padTop = rect.getTop();
            int padRight = rect.getRight();
            int padBottom = rect.getBottom();
            if (style != null)
            {
                padLeft += style.getBorderLineStyle(Position.LEFT).getWidth();
                padTop += style.getBorderLineStyle(Position.TOP).getWidth(); ;
                padRight += style.getBorderLineStyle(Position.RIGHT).getWidth(); ;
                padBottom += style.getBorderLineStyle(Position.BOTTOM).getWidth(); ;
            }
            return new Rectangle(padLeft, padTop, w - padLeft - padRight, h - padTop - padBottom);
        }

        /// <summary>
        /// Same inset as the other overload, but offset by rect's position. Example: rect (10, 10,
        /// 100, 50) with padding 2 and border 1 per side gives (13, 13, 94, 44). Width and height
        /// become negative when the insets exceed the rect.
        /// </summary>
        public static Rectangle getContentBounds(Rectangle rect, Style style)
        {
            Rect pad = style.getPadding();
            int padLeft = pad.getLeft();
            int padTop = pad.getTop();
            int padRight = pad.getRight();
            int padBottom = pad.getBottom();
            if (style != null)
            {
                padLeft += style.getBorderLineStyle(Position.LEFT).getWidth();
                padTop += style.getBorderLineStyle(Position.TOP).getWidth(); ;
                padRight += style.getBorderLineStyle(Position.RIGHT).getWidth(); ;
                padBottom += style.getBorderLineStyle(Position.BOTTOM).getWidth(); ;
            }
            //以下4步计算画图片的实际边框
            int startX = rect.X + padLeft;
            int startY = rect.Y + padTop;
            int width = rect.Width - padLeft - padRight;
            int height = rect.Height - padTop - padBottom;
            return new Rectangle(startX, startY, width, height);
        }

        /// <summary>
        /// Creates the border renderer with false on first use and returns the same object on every
        /// later call. getBorderRender2 does the same with true in a separate field, so the two
        /// renderers keep separate state.
        /// </summary>
        public static BorderRender getBorderRender()
        {
            if (borderRender == null)
            {
                borderRender = new BorderRender(false);
            }
            return borderRender;
        }

        public static BorderRender getBorderRender2()
        {
            if (borderRender2 == null)
            {
                borderRender2 = new BorderRender(true);
            }
            return borderRender2;
        }

        public static CellTextRender getCellTextRender()
        {
            if (cellTextRender == null)
            {
                cellTextRender = new CellTextRender();
            }
            return cellTextRender;
        }

        public static CellBackgroundRender getCellBackRender()
        {
            if (cellBackRender == null)
            {
                cellBackRender = new CellBackgroundRender();
            }
            return cellBackRender;
        }
        /// <summary>
        /// Returns a new bitmap the size of rectContent, cleared to transparent, with SourceImage
        /// scaled to fit inside it, keeping its aspect ratio, and centred. Any exception gives null
        /// instead, such as a zero-sized content area rejected by the Bitmap constructor or a zero
        /// image dimension in the divisions.
        /// </summary>
        public static Image ZoomPicture(Image SourceImage, Rectangle rectContent)
        {
            int maxWidth = rectContent.Width;
            int maxHeight = rectContent.Height;
            Int32 toheight;
            Int32 towidth;

            try
            {
                System.Drawing.Imaging.ImageFormat sourceImg_format = SourceImage.RawFormat;
                Bitmap destImg = new Bitmap(maxWidth, maxHeight);//生成画布
                Graphics g = Graphics.FromImage(destImg);
                g.Clear(Color.Transparent);
                // Only the width overflows, so the image is fitted to the width. Example: a
                // 400×100 image in a 200×100 area becomes 200×50, drawn at offset (0, 25).
                if (SourceImage.Width > maxWidth && SourceImage.Height <= maxHeight)//原图的宽超出了目标图片，而高比目标图片小
                {
                    towidth = maxWidth;//宽度为目标宽度
                    toheight = (towidth * SourceImage.Height) / SourceImage.Width;//高度按比例缩放
                }
                else if (SourceImage.Width <= maxWidth && SourceImage.Height > maxHeight)
                {
                    // Only the height overflows, so the image is fitted to the height. Example:
                    // 100×400 in 200×100 becomes 25×100, drawn at (87, 0).
                    toheight = maxHeight;
                    towidth = (toheight * SourceImage.Width) / SourceImage.Height;
                }
                else
                {
                    // Both sides fit or both overflow: fit to the width first, then to the height
                    // if the result is still too tall, so small images are enlarged. Example:
                    // 100×100 in 200×100 gives 200×200, which is clamped to 100×100 and drawn at
                    // (50, 0).
                    towidth = maxWidth;
                    toheight = (towidth * SourceImage.Height) / SourceImage.Width;
                    if (toheight > maxHeight)
                    {
                        toheight = maxHeight;
                        towidth = (toheight * SourceImage.Width) / SourceImage.Height;
                    }
                }
                // Integer division truncates both the scaled sizes and the centring offsets.
                g.DrawImage(SourceImage, (maxWidth - towidth) / 2, (maxHeight - toheight) / 2, towidth, toheight);//画图
                return destImg;
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}
