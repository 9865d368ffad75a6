/*
 * Declares the form plug-in for the risk insight form. It overrides no members, so the form runs
 * only with what AbstractDynamicFormPlugIn inherits.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.H5ExpReport
{
    [Description("风险洞察")]
    public class RiskInsightEdit : AbstractDynamicFormPlugIn
    {

    }
}
