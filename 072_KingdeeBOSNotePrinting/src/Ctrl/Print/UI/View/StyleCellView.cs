/*
 * Paints a StyleCell in layers. It fills an opaque background inside the border inset, then draws
 * the cell back, then the display text in a box narrowed by the text space. The borders are drawn
 * last through the second border render, over the background and text. The shared instance reuses
 * its cellRect and borderRect fields on every Paint call.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    public class StyleCellView : BasicPainterView
    {
        protected static StyleCellView labelUI = new StyleCellView();
        // 创建一个文字视图
        public static BasicPainterView createPainterView()
        {
            return labelUI;
        }

        RectangleF cellRect = new RectangleF();
        RectangleF borderRect = new RectangleF();

        /// <summary>
        /// Insets the border box by borderSpace on each side plus a fixed nudge. Example: a 100×40
        /// box with space 2 gives X and Y 2.9999, width 95.0001 and height 35.0001.
        /// </summary>
        private RectangleF getCellRect(RectangleF borderRect, int borderSpace)
        {
            float delta = 0.9999f;

            cellRect.X = borderRect.X + borderSpace + delta;
            cellRect.Y = borderRect.Y + borderSpace + delta;
            cellRect.Width = borderRect.Width - 2 * borderSpace-delta;
            cellRect.Height = borderRect.Height - 2 * borderSpace-delta;

            return cellRect;
        }

        public override void Paint(Graphics g, Ctrl.Print.UI.Component.IPainter painter, Ctrl.Print.UI.Component.PainterInfo graInfo)
        {
            Component.StyleCell cell = (Component.StyleCell)painter;
            borderRect.X = 0;
            borderRect.Y = 0;
            borderRect.Width = cell.getPainterSize().Width;
            borderRect.Height = cell.getPainterSize().Height;

            RectangleF cellRect = getCellRect(borderRect, cell.getBorderSpace());
            Color backColor = painter.GetBackGround();
            // Only fully opaque colours are filled; Color.Empty has alpha 0 and is skipped.
            if (backColor.A == 255)
            {
                Brush brush = new SolidBrush(backColor);
                g.FillRectangle(brush, cellRect);
            }

            var blacWhite = cell.isBlackWhite();
            StyleRender.setBlackWhite(blacWhite);
            Graphics g2d = (Graphics)g;
            Style style = painter.Style;
            if (style == null)
            {
                style = Styles.getDefaultStyle();
            }
            // The cell back covers the full border box, not the inset box.
            StyleRender.getCellBackRender().draw(g2d, borderRect, null, style);

            int textSpace = cell.getTextSpace();
            // The text space narrows the box horizontally only; with space 3 and the width 95.0001
            // above, text starts at 5.9999 and is 89.0001 wide.
            cellRect = new RectangleF((cellRect.X) + textSpace, cellRect.Y,
                cellRect.Width - 2 * textSpace, cellRect.Height);
            StyleRender.drawText(g, cellRect, ((Component.StyleCell)cell).getDisplayText(graInfo), style, graInfo.getEncode());

            // The painter is set as the border render's holder before it draws the cell's border
            // info.
            StyleRender.getBorderRender2().setHolder((IBorderHolder)painter);
            StyleRender.getBorderRender2().draw(g2d, borderRect, ((Component.StyleCell)cell).getBorderInfo(), style);
        }
    }
}
