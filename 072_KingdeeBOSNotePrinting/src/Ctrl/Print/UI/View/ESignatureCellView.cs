/*
 * Paints ESignature cells by handing each paint call to a new ESignatureCellViewHelper built from
 * the painter and the painter info.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Util.ESignature;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View
{
    public class ESignatureCellView : BasicPainterView
    {
        public ESignatureCellView()
        {

        }

        protected static ESignatureCellView eSignatureUI = new ESignatureCellView();

        /// <summary>
        /// Hides the base static method with new, so calling it through this class returns the
        /// signature view while BasicPainterView.createPainterView still returns the base one.
        /// </summary>
        public static new BasicPainterView createPainterView()
        {
            return eSignatureUI;
        }

        public override void Paint(System.Drawing.Graphics g, IPainter painter, PainterInfo graInfo)
        {
            ESignatureCellViewHelper helper = new ESignatureCellViewHelper(painter, graInfo);
            helper.Paint();
        }
    }
}
