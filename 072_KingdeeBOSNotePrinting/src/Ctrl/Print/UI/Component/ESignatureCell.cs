/*
 * Carries the signature entries, their results, the signature setting and a preview flag for
 * ESignatureCellView to draw; it does no work of its own. The constructor puts the cell on the
 * middle layer, which Canvas.addPainter(painter) uses to file it.
 */
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class ESignatureCell : PainterCell
    {
        private List<ESignatureInfo> items;

        private List<ESignatureResult> signatureResults;

        private ESignatureObject _ESignatureSetting;

        private bool isPreview;


        public ESignatureCell()
        {
            // This runs after the base constructor has already called UpdateView, so the view is
            // chosen before the layer is set.
            layer = OBTEVIKConstant.LAYER_MIDDLE;
        }

        public override void UpdateView()
        {
            PainterView = Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View.ESignatureCellView.createPainterView();
        }


        public List<ESignatureInfo> Items
        {
            get { return items; }
            set { items = value; }
        }

        public List<ESignatureResult> SignatureResults
        {
            get { return signatureResults; }
            set { signatureResults = value; }
        }

        public ESignatureObject ESignatureSetting
        {
            get { return _ESignatureSetting; }
            set { _ESignatureSetting = value; }
        }

        public bool IsPreview
        {
            get { return isPreview; }
            set { isPreview = value; }
        }
    }
}
