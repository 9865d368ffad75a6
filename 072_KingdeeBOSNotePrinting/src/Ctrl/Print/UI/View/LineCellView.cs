/*
 * Draws a LineCell as one straight segment whose endpoints are taken relative to the painter's own
 * position. A static constructor creates the shared view and a default style with a single left
 * border line.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    /// <summary>
    /// 线的绘制
    /// </summary>
    public class LineCellView : BasicPainterView
    {
        protected static LineCellView ui;
        /// <summary>
        /// Empty style with only a single left border line, built once in the static constructor.
        /// </summary>
        protected static Style defaultStyle;

        /// <summary>
        /// Runs once before the class is first used, so ui and defaultStyle exist before
        /// createPainterView is called.
        /// </summary>
        static LineCellView()
        {
            ui = new LineCellView();

            StyleAttributes a = Styles.getEmptySA();
            a.setBorderLineStyle(Position.LEFT, LineStyle.SINGLE_LINE);

            defaultStyle = Styles.getStyle(a);
        }

        public LineCellView()
            : base()
        {
        }

        /// <summary>
        /// 创建线的时候对线的View进行处理初始化
        /// </summary>
        /// <returns></returns>
        public static BasicPainterView createPainterView()
        {
            return ui;
        }

        /// <summary>
        /// Paint
        /// </summary>
        public override void Paint(System.Drawing.Graphics g, IPainter painter, Component.PainterInfo graInfo)
        {
            // 不管是横线还是竖线，图形均按坐标系设定。
            LineCell lineCell = (LineCell)painter;
            Color color = lineCell.getColor();
            float x = painter.getX();
            float y = painter.getY();
            // Endpoints are shifted by the painter's position; a line from (100,50) to (100,150)
            // on a painter at (100,50) is drawn from (0,0) to (0,100).
            float x1 = lineCell.getX1() - x;
            float y1 = lineCell.getY1() - y;
            float x2 = lineCell.getX2() - x;
            float y2 = lineCell.getY2() - y;
            Style style = painter.Style;

            // The segment uses the standard black pen, one unit wide.
            g.DrawLine(System.Drawing.Pens.Black, x1, y1, x2, y2);
        }
    }
}
