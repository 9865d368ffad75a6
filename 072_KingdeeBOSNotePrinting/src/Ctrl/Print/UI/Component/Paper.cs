/*
 * Draws one printed sheet: background colour and image first, then the header, footer and body
 * canvases, then the watermark step. Each canvas is painted through paintCanavs, which shifts the
 * shared PainterInfo offset by the canvas location while it paints and undoes the shift
 * afterwards. When page setup asks for centring, the body is moved inside a fixed rectangle before
 * it is painted. The paper index is written into PainterInfo both in setPainterInfo and at the
 * start of paintBody.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print;
namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class Paper : Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Canvas
    {

        private Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Canvas header;
        private Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Page body;
        private Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Canvas footer;
        private System.Drawing.Image backGroundImage;
        private byte backGroundImageFillMode = 0;
        private int paperIndex = -1;
        /// <summary>
        /// Defaults to 1; only the protected constructor sets another value.
        /// </summary>
        private short paperType = 1;

        public Paper()
        {
        }
        public Paper(int index)
        {
            paperIndex = index;
        }
        protected Paper(short newValue)
            : base()
        {
            paperType = newValue;
        }
        /// <summary>
        /// Left empty, so the Canvas constructor assigns no view; the paper paints itself through
        /// the painting override.
        /// </summary>
        public override void UpdateView()
        {
        }

        public override void painting(System.Drawing.Graphics g, PainterInfo info)
        {

            // This order sets the stacking: background under the body, with the watermark step
            // last.
            paintBackGround(g, info);
            paintBody(g, info);
            paintWaterMark(g, info);
        }

        private void paintBackGround(System.Drawing.Graphics g, PainterInfo info)
        {
            System.Drawing.Graphics clipG = g;
            System.Drawing.Color backColor = GetBackGround();
            // Color.Empty means no colour was set, and the page colour is then left as it is.
            if (backColor != System.Drawing.Color.Empty)
            {
                info.Graphics.PageBackColor = backColor;
            }
            if (backGroundImage != null)
            {
                // The image is stretched over the paper's whole bounds with no border.
                info.Graphics.DrawPageImage(backGroundImage, getPainterBounds(), DevExpress.XtraPrinting.BorderSide.None, System.Drawing.Color.Transparent);
            }
        }

        private void paintBody(System.Drawing.Graphics g, PainterInfo info)
        {
            System.Drawing.Graphics clipG = g;
            info.setPaperIndex(getIndex());
            // Header and footer bounds are adjusted before either is painted, so both are painted
            // with the adjusted values.
            Kingdee.BOS.NotePrinting.Ctrl.Print.Util.KDPrinterUtils.adjustHeaderFooterBounds(this, g, info);
            Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Canvas header = getHeader();
            paintCanavs(clipG, header, info);
            Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Canvas footer = getFooter();
            paintCanavs(clipG, footer, info);
            Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Page body = getBody();
            PainterInfo bodyInfo = null;
            // The body paints with its own PainterInfo when it has one and with the passed-in one
            // otherwise; the header and footer always use the passed-in one.
            if (body != null)
                bodyInfo = body.getPainterInfo();
            if (bodyInfo == null)
                bodyInfo = info;
            int align = info.getAttributeManager().getPageSetupModel().CenterAlign;
            // This branch reads the body's size without a null check, so a body must be set
            // whenever centring is on.
            if (align != Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI.PageSetupModel.CENTERALIGN_DEFAULT)
            {

                PainterInfo painterInfo = getPainterInfo();
                System.Drawing.Rectangle pbImageableBounds = new System.Drawing.Rectangle(0, 0, 1024, 968);//1024 968

                float nx = 0;
                float ny = 0;

                float nix = pbImageableBounds.X;
                float niy = pbImageableBounds.Y;
                float niwidth = pbImageableBounds.Width;
                float niheight = pbImageableBounds.Height;
                float nwidth = (float)(body.getWidth() * info.getScaleX());
                float nheight = (float)(body.getHeight() * info.getScaleY());
                if (align == Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI.PageSetupModel.CENTERALIGN_HORIZONTAL || align == Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI.PageSetupModel.CENTERALIGN_CENTER)
                {
                    // Example: a body 800 wide at scale 1 gives nx = 0 + (1024 - 800) / 2 = 112; a
                    // body wider than the rectangle gets a negative x.
                    nx = nix + ((niwidth - nwidth) / 2);
                    body.setX(nx);
                }
                if (align == Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI.PageSetupModel.CENTERALIGN_VERTICAL || align == Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI.PageSetupModel.CENTERALIGN_CENTER)
                {
                    // Vertical centring works the same way on height; CENTERALIGN_CENTER takes
                    // both branches.
                    ny = niy + ((niheight - nheight) / 2);
                    body.setY(ny);
                }
            }
            paintCanavs(clipG, body, bodyInfo);

        }


        /// <summary>
        /// 绘制水印
        /// </summary>
        /// <param name="g"></param>
        /// <param name="info"></param>
        private void paintWaterMark(System.Drawing.Graphics g, PainterInfo info)
        {

        }

        private float widthWhenRotation(float width, int rotation)
        {
            return 1;
        }
        private float heightWhenRotation(float width, int rotation)
        {
            return 1;
        }

        private void paintCanavs(System.Drawing.Graphics g2d, Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.IPainter canvas, PainterInfo info)
        {
            // A missing header, footer or body is skipped.
            if (canvas == null) return;
            System.Drawing.Graphics clipG2d = g2d;
            System.Drawing.RectangleF bounds = canvas.getPainterBounds();
            bounds.Width = (float)(bounds.Width * info.getScaleX());
            bounds.Height = (float)(bounds.Height * info.getScaleY());
            System.Drawing.PointF _p = canvas.getPainterLocation();

            // AddOffset and SubOffset must stay paired around painting, or later canvases on the
            // same PainterInfo are drawn shifted by this canvas's location. Example: a header at
            // (10,20) raises the offset from (0,0) to (10,20) while it paints and returns it to
            // (0,0) afterwards.
            info.AddOffset(_p.X, _p.Y);
            // With the PainterInfo scale getters returning 1, both transforms are skipped; when
            // scaling applies, the second call undoes the first.
            if (info.getScaleX() != 1f || info.getScaleY() != 1f)
                clipG2d.ScaleTransform(info.getScaleX(), info.getScaleY());
            canvas.painting(clipG2d, info);
            if (info.getScaleX() != 1f || info.getScaleY() != 1f)
                clipG2d.ScaleTransform(1 / info.getScaleX(), 1 / info.getScaleY());
            info.SubOffset(_p.X, _p.Y);

        }



        public void setIndex(int index)
        {
            paperIndex = index;
        }
        public int getIndex()
        {
            return paperIndex;
        }

        public void setBody(Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Page thePage)
        {
            body = thePage;
        }
        public Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Page getBody()
        {
            return body;
        }

        public short getPaperType()
        {
            return paperType;
        }


        public override void setPainterInfo(PainterInfo printPainterInfo)
        {
            base.setPainterInfo(printPainterInfo);

            // This runs after the base call, so the info passed down also carries this paper's
            // index; printPainterInfo must not be null.
            printPainterInfo.setPaperIndex(getIndex());

        }

        public void setBackGroundImage(System.Drawing.Image backImage)
        {
            backGroundImage = backImage;
        }

        public void setBackGroundImageFillMode(byte mode)
        {
            backGroundImageFillMode = mode;
        }

        public void setHeader(Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Canvas head)
        {
            header = head;
        }

        public void setFooter(Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Canvas foot)
        {
            footer = foot;
        }

        public Canvas getHeader()
        {
            return header;
        }

        public Canvas getFooter()
        {
            return footer;
        }


        /// <summary>
        /// 获取内容高度
        /// 获取所有组件依次分析各组件的高度，其中最高的那个
        /// </summary>
        public override float getContentHeight()
        {
            // Only the body's direct painters are read, so a body must be set.
            System.Collections.IList children = body.getAllPainter();
            float cHeight = 1;
            for (int i = 0, n = children.Count; i < n; i++)
            {
                BasicPainter p = (BasicPainter)children[i];
                // The running value becomes each new larger bottom edge plus 1. Example: bottoms
                // of 50 and then 120 give 51 and then 121; with no painters the result is 1.
                float th = p.getY() + p.getHeight();
                if (th > cHeight)
                {
                    cHeight = th + 1;
                }
            }
            return cHeight;
        }

        public Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob.IPrintJob getPrintJob()
        {
            // Needs painter info that has an attribute manager set.
            return getPainterInfo().getAttributeManager().getPrintJob();
        }
    }

}
