/*
 * Draws an electronic-signature element in the designer. It takes the element's own coordinates
 * and resolves its style, then paints the background, the grey dashed corner and midpoint marks
 * and the styled border. It then passes a slightly shrunk rectangle to ESignatureRendererHelper,
 * which paints the content. setReportObject must run before draw, because draw reads the stored
 * element.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util.ESignature;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
    /// <summary>
    /// 电子签章渲染器
    /// </summary>
    public class ESignatureRenderer : AbstractObjectRenderer
    {
        private ESignatureObject _objESignature;

        public override void setReportObject(IReportObject obj)
        {
            // The cast throws InvalidCastException for any other report object, so this renderer
            // only pairs with ESignatureObject.
            _objESignature = (ESignatureObject)obj;
        }

        public override void draw(Graphics graphics, PageContainer c)
        {
            Rectangle rect = new Rectangle(_objESignature.getX(), _objESignature.getY(), _objESignature.getWidth(), _objESignature.getHeight());

            StyleAttributes sa;
            if (_objESignature.GetStyleAttribute() == null)
            {
                sa = Styles.getDefaultSA();
            }
            else
            {
                sa = Styles.getSA(_objESignature.GetStyleAttribute());
            }

            Style style = Styles.getStyle(sa);
            drawBackground(graphics, rect, style);

            // 虚线边框
            RendererUtil.drawDashBorder(graphics, rect);
            drawBorder(graphics, rect, style);

           var render = R1PrintStringRender.GetKeepClipInstance();

            // The rectangle is inset by one pixel on the left, top and right and by two at the
            // bottom (width shrinks by 2, height by 3), so the content stays inside the border
            // lines just drawn.
            rect = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 3);
            ESignatureRendererHelper eSignatureRendererHelper = new ESignatureRendererHelper(graphics, c, _objESignature, rect, style, this);
            eSignatureRendererHelper.Paint();
        }
    }
}
