/*
 * Holds a LayerObject given through setReportObject; draw builds the layer's bounds and picks its
 * style attributes, or the defaults when it has none, without painting anything on the Graphics.
 */
using System.Drawing;

using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer {
    /// <summary>
    /// 层渲染器
    /// </summary>
    public class LayerRenderer : AbstractObjectRenderer {
        LayerObject _objLayer;
        public override void setReportObject(IReportObject obj) {
            _objLayer = (LayerObject)obj;
        }
        public override void draw(Graphics graphics, PageContainer c) {
            Rectangle rect = new Rectangle(_objLayer.getX(), _objLayer.getY(), _objLayer.getWidth(), _objLayer.getHeight());
            StyleAttributes s;
            if(_objLayer.GetStyleAttribute() == null) {
                s = Styles.getDefaultSA();
            } else {
                s = Styles.getSA(_objLayer.GetStyleAttribute());
            }
            // The rectangle is pulled one pixel in at left, top and right and two at the bottom:
            // (10, 20, 100, 50) becomes (11, 21, 98, 47).
            rect = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 3);
        }
    }
}
