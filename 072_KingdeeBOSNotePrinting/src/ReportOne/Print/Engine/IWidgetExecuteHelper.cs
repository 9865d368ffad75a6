/*
 * Supports executing print widgets: it carries the IDataHelper, marks output ids, runs scripts by
 * an int type and formulas, executes a container's children into an output container, and exposes
 * the delay variable provider, data context, current engine and export and image flags.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    public interface IWidgetExecuteHelper
    {
        IDataHelper DataHelper { get; set; }
        void MarkOutputId(IPrintWidget widget);
        void RunScript(IPrintWidget widget, int type);
        object RunFormula(IPrintWidget widget, string formula);
        void ExecutChildren(IPrintWidgetContainer widgetContainer, IPrintWidgetContainer outputWidgetContainer);
        DelayVarProvider GetDelayVarProvider();
        NotePrinting.ReportOne.Print.Engine.Data.DataUsingContext GetDataContext();
        object RunFormulaIncludingPageTotal(IPrintWidget widget, string target);
        bool GetIsExportRunTime();
        R1PrintEngine GetCurPrintEngine();
        bool GetIsPrintWithImage();
    }
}
