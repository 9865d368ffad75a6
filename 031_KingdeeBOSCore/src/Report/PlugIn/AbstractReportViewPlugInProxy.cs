/*
 * Passes row-format requests to the registered plug-ins: FireFormatRowConditions walks PlugIns in
 * order and calls OnFormatRowConditions on each that implements IFormatConditionPlugIn, all
 * sharing one args object, so their conditions add up.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    public abstract class AbstractReportViewPlugInProxy : DynamicFormViewPlugInProxy
    {
        public virtual void FireFormatRowConditions(ReportFormatConditionArgs Args)
        {
            //通知
            foreach (AbstractDynamicFormPlugIn current in PlugIns)
            {
                if (current is IFormatConditionPlugIn)
                {
                    ((IFormatConditionPlugIn)current).OnFormatRowConditions(Args);
                }
            }
        }
    }
}
