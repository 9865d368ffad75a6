/*
 * Converts a barcode design object into a barcode widget, keeping the design object as the
 * widget's settings.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
    public class R1PBarcode_D2W : AR1PNode_D2W
    {
        protected override IPrintWidget CreateWidget(IReportObject node)
        {
            return new PWBarcode();
        }

        protected override void ImportSpecial(IReportObject design, IPrintWidget widget, DynamicFormViewPlugInProxy eventProxy)
        {
            // Both casts assume the importer sent a BarcodeObject and that CreateWidget produced a
            // PWBarcode.
            BarcodeObject barcodeDesign = (BarcodeObject)design;
            PWBarcode barcode = (PWBarcode)widget;
            barcode.BarcodeSetting = barcodeDesign;
            // Binding applies only when the design is marked bound and its bound field resolves to
            // a field. Otherwise the barcode falls back to its static Text, even if binding was
            // switched on.
            if (barcodeDesign.isBindData() && barcodeDesign.GetBindField().GetField() != null)
            {
                barcode.setDatasource(barcodeDesign.GetDataSource().GetDs());
                // For bound barcodes the original value is the field's Name, not data; reading the
                // actual value is left to the widget and the data source set just above.
                barcode.setOriValue(barcodeDesign.GetBindField().GetField().Name);
            }
            else
            {
                barcode.setOriValue(barcodeDesign.Text);
            }
        }
    }
}
