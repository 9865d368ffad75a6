/*
 * Converts a text design object into a text widget, choosing between bound-field and static text
 * and then copying character division and barcode prefix and suffix settings. The adjust-height
 * text importer inherits all of this.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
    public class R1PText_D2W : AR1PNode_D2W
    {
        protected override IPrintWidget CreateWidget(IReportObject node)
        {
            return new PWText();
        }

        protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
        {
            TextObject textDesign = (TextObject)design;
            PWText pwText = (PWText)widget;
            // A text counts as bound only when it is marked bound and its bound field resolves.
            // Otherwise getText supplies a literal value, even if binding was switched on.
            if (textDesign.isBindData() && textDesign.GetBindField().GetField() != null)
            {
                pwText.setDatasource(textDesign.GetDataSource().GetDs());
                // The original value of a bound text is the field's Name. The data source set
                // above lets the widget find the data.
                pwText.setOriValue(textDesign.GetBindField().GetField().Name);
            }
            else
            {
                pwText.setOriValue(textDesign.getText());
            }
            // These settings are copied in both cases, whether the text is bound or static.
            pwText.setDivideCharNums(textDesign.GetDivideCharNums());
            pwText.setPreBarCode(textDesign.getPreBarCode());
            pwText.setSufBarCode(textDesign.getSufBarCode());
            pwText.WhiteSpaceIgnoreBarCode = textDesign.WhiteSpaceIgnoreBarCode;
            
        }
    }
}
