/*
 * Supplies the shared view for page components; painting a page defers to BasicPainterView.Paint
 * with the same arguments.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    /// <summary>
    /// 页对象UI,用于在界面上绘制
    /// </summary>
    public class PageView : BasicPainterView
    {
        /// <summary>
        /// Single shared instance returned by createPainterView.
        /// </summary>
        protected static PageView ui = new PageView();
        public static BasicPainterView createPainterView()
        {
            return ui;
        }

        public PageView()
            : base()
        {
        }

        public override void Paint(System.Drawing.Graphics g, IPainter painter, PainterInfo graInfo)
        {
            base.Paint(g, painter, graInfo);
        }
    }
}
