/*
 * Converts an electronic signature design object into a signature widget; the design object itself
 * becomes the widget's settings.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
    public class R1PESignature_D2W : AR1PNode_D2W
    {
        protected override IPrintWidget CreateWidget(IReportObject node)
        {
            return new PWESignature();
        }

        protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
        {
            ESignatureObject eSignatureDesign = (ESignatureObject)design;

            PWESignature eSignature = (PWESignature)widget;
            // Only the setting reference is copied; bound data, text and other signature details
            // are left for the widget to read from it.
            eSignature.ESignatureSetting = eSignatureDesign;
        }
    }
}
