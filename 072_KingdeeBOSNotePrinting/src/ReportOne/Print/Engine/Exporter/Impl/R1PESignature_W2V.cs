/*
 * Turns an e-signature widget into an ESignatureCell by copying its value, its signature setting
 * and its preview flag.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
	using Kingdee.BOS.Core.NotePrint;
	using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
	using PWESignature = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.PWESignature;
	using IPrintWidget = Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.IPrintWidget;
	using System.Collections.Generic;

    /// <summary>
    /// 电子签章转换器
    /// </summary>
	public class R1PESignature_W2V : AR1PNode_W2V
    {
		#region implementations
        protected override IPainter CreateViewt(IPrintWidget node)
        {
            return new ESignatureCell();
		}
		protected override void ExportSpecial(IPrintWidget widget, IPainter view)
		{
			PWESignature eSignature = (PWESignature)widget;
			ESignatureCell eSignatureCell = (ESignatureCell)view;
            // The same value is tried as both list types, and a failed `as` gives null, so at most
            // one of Items and SignatureResults is non-null.
            eSignatureCell.Items = eSignature.getValue() as List<ESignatureInfo>;
            eSignatureCell.SignatureResults = eSignature.getValue() as List<ESignatureResult>;
            eSignatureCell.ESignatureSetting = eSignature.ESignatureSetting;
			eSignatureCell.IsPreview = eSignature.IsPreview;
        }

        #endregion
    }
}
