/*
 * Draws a barcode object in the designer within its own rectangle, using the object's style or the
 * default style, always centered both horizontally and vertically. It draws a dashed outline and
 * the styled border first. A data-bound barcode shows the display text of its bound field, or an
 * error text in red when no field is set. Otherwise the object's image is drawn with its scale
 * setting.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using System.Drawing;
using System.Drawing.Drawing2D;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer
{
    /**
	 * @Description: 条码的渲染
	 */
    public class BarcodeRenderer : AbstractObjectRenderer
    {
        /// <summary>
        /// Set by setReportObject, which must be called before draw.
        /// </summary>
        private BarcodeObject _objPic = null;
        private static Image DefaultImage  = null;

        public override void setReportObject(IReportObject obj)
        {
            this._objPic = (BarcodeObject)obj;
        }

        public override void draw(Graphics graphics, PageContainer c)
        {
            Rectangle rec = new Rectangle(_objPic.getX(), _objPic.getY(), _objPic.getWidth(),
                    _objPic.getHeight());
            StyleAttributes sa = _objPic.GetStyleAttribute() == null ? Styles.getDefaultSA() : Styles.getSA(_objPic.GetStyleAttribute());
            // Alignment is forced to center and middle after the style attributes are resolved,
            // overriding whatever the saved style holds.
            sa.setHorizontalAlign(HorizontalAlignment.CENTER);
            sa.setVerticalAlign(VerticalAlignment.MIDDLE);
            Style s = Styles.getStyle(sa);
            RendererUtil.drawDashBorder(graphics, rec);
            drawBorder(graphics, rec, s);
            if (_objPic.isBindData())
            {
                string name = null;
                // A bound barcode with no field set falls back to RendererUtil.ErrorResult as its
                // text.
                if (_objPic.GetBindField().GetField() != null)
                {
                    name = _objPic.GetBindField().GetField().ToDrawString();
                }
                else
                {
                    name = RendererUtil.ErrorResult;
                    sa.setFontColor(Color.Red);
                }
                R1PrintStringRender render = R1PrintStringRender.GetKeepClipInstance();
                render.DrawText(graphics, rec, name, s, name);
            }
            else
            {

                using (Image image = _objPic.getImage() ?? DefaultImage)
                {
                    StyleRender.drawImange(image, rec, s, _objPic.getScale(), graphics);
                }
                
            }
        }
    }
}
