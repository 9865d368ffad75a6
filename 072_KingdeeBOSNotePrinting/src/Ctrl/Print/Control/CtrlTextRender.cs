/*
 * Text renderer that forwards every draw call unchanged to the one CellTextRender it creates.
 * getDelegate returns that same instance so callers can reach it directly.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Control
{
    public class CtrlTextRender : ICtrlTextRender
    {
        private CellTextRender ctl;

        public CtrlTextRender()
        {
            ctl = new CellTextRender();
        }

        public virtual void draw(Graphics g, RectangleF clip, object source, Style cellStyle)
        {
            ctl.draw(g, clip, source, cellStyle);
        }

        public CellTextRender getDelegate()
        {
            return ctl;
        }
    }
}
