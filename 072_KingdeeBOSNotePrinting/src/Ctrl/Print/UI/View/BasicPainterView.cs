/*
 * Provides the default painting shared by painters: one static instance fills the painter's bounds
 * with its background colour when that colour is fully opaque, then lets StyleRender draw the
 * style's background over a box the size of the bounds. Subclasses replace Paint, and Update
 * simply calls Paint.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    using Component;
    using Control;
    using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class BasicPainterView
    {
        /// <summary>
        /// Shared instance returned by createPainterView; subclasses hide that method to return
        /// their own instance.
        /// </summary>
        protected static BasicPainterView view = new BasicPainterView();
        private static ICtrlTextRender textRender;

        public BasicPainterView()
        {
        }

        public static BasicPainterView createPainterView()
        {
            return view;
        }

        public void InstallView(IPainter painter)
        {
        }

        public void UninstallView(IPainter painter)
        {
        }

        public virtual void Paint(System.Drawing.Graphics g, IPainter painter, PainterInfo graInfo)
        {
            RectangleF bounds = painter.getPainterBounds();
            System.Drawing.Color bk = painter.GetBackGround();
            // Color.Empty and any colour with alpha below 255 skip the solid fill.
            if (bk != System.Drawing.Color.Empty && bk.A == 255)
            {
                SolidBrush br = new SolidBrush(bk);
                g.FillRectangle(br, bounds);
            }
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style = painter.Style;
            // setBlackWhite is a static call, so the flag is set again for each painter before it
            // is drawn.
            StyleRender.setBlackWhite(painter.isBlackWhite());
            // Sizes are rounded to the nearest integer: a width of 10.4 gives (int)10.9 = 10, and
            // 10.5 gives 11.
            StyleRender.drawBackground(0, 0, (int)(bounds.Width + 0.5), (int)(bounds.Height + 0.5), style, g);
        }

        public void Update(System.Drawing.Graphics g, IPainter painter, PainterInfo graInfo)
        {
            this.Paint(g, painter, graInfo);
        }

        /// <summary>
        /// Created on first use and kept in a static field, so every view instance shares one
        /// renderer.
        /// </summary>
        public ICtrlTextRender GetCtrlTextRender()
        {
            if (textRender == null)
            {
                textRender = new CtrlTextRender();
            }
            return textRender;
        }
    }
}
