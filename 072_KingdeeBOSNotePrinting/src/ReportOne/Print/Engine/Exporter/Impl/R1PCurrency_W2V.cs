/*
 * Exports a currency widget as text. The string exporter fills the text first; then, when the view
 * is an R1PLabelCell, currency column support is switched on or off by the isLowerNumber flag of
 * the widget's format description.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    public class R1PCurrency_W2V : StringNode_W2V
    {
        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            base.ExportSpecial(widget, view);
            if (view is R1PLabelCell)
            {
                PWCurrency current = (PWCurrency)widget;
                R1PLabelCell labelcell = (R1PLabelCell)view;
                labelcell.setCurrencyColumnSupport(current.getFormatDescription().isLowerNumber());
            }
        }
    }
}
