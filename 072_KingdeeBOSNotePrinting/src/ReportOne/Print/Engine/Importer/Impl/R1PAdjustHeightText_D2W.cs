/*
 * Reuses the whole text import and only swaps in the adjust-height text widget, so bound field,
 * static text and barcode settings are handled exactly as for plain text.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer.Impl
{
    class R1PAdjustHeightText_D2W : R1PText_D2W
    {
        protected override IPrintWidget CreateWidget(IReportObject node)
        {
            return new PWAdjustHeightText();
        }
    }
}
