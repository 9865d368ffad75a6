/*
 * Paints a LabelCell onto a Graphics. It fills an opaque background, draws the style's borders and
 * computes the content box, then draws the parsed text either with StyleRender.drawText or with
 * the painter's own IRender. The cell's black-and-white flag is set on StyleRender before the text
 * is drawn.
 */
using System;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using System.Drawing.Drawing2D;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    /// <summary>
    /// 文字的绘制
    /// </summary>
    public class LabelCellView : BasicPainterView
    {
        /// <summary>
        /// Shared instance returned by createPainterView.
        /// </summary>
        protected static LabelCellView labelUI = new LabelCellView();

        // 创建一个文字视图
        public static BasicPainterView createPainterView()
        {
            return labelUI;
        }

        public override void Paint(Graphics g, IPainter painter, PainterInfo graInfo)
        {
            RectangleF painterBounds = painter.getPainterBounds();
            Color backColor = painter.GetBackGround();
            // Only fully opaque colours are filled; Color.Empty and any colour with alpha below
            // 255 leave the background untouched.
            if (backColor != Color.Empty && backColor.A == 255)
            {
                Brush brush = new SolidBrush(backColor);
                g.FillRectangle(brush, painterBounds);
            }

            Style style = painter.Style;
            // Borders are drawn with the painter's style as is, before the default-style fallback
            // below.
            StyleRender.drawBorders(0, 0, painterBounds.Width, painterBounds.Height, style, g);

            // The default style covers the content bounds and text when the cell has none.
            if (style == null)
                style = Styles.getDefaultStyle();

            IRender render = painter.Render;
            // Width and height are truncated to int before the style's content box is worked out.
            Rectangle contentBounds = StyleRender.getContentBounds((int)painterBounds.Width, (int)painterBounds.Height, style);

            String strValue = ((LabelCell)painter).getParserText(graInfo);
            var encode = graInfo.getEncode();
            var blackWhite = ((LabelCell)painter).isBlackWhite();
            StyleRender.setBlackWhite(blackWhite);
            // Without a custom render, StyleRender draws the text with the cell's keep-clip flag;
            // otherwise the custom render gets the text parsed again along with the painter.
            if (render == null)
            {
                //注意,此输出有可能不被输出到UI, 将被送到打印设备
                StyleRender.drawText(g, contentBounds, strValue, style, ((LabelCell)painter).isKeepClip(), 0);
            }
            else //自定义的绘制
            {
                render.DrawText(g, contentBounds, ((LabelCell)painter).getParserText(graInfo), style, painter);
            }
        }
    }
}
