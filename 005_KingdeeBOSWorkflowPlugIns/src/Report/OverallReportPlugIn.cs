/*
 * Report form plug-in whose only override defers AfterBindData to the base class and adds nothing
 * of its own.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Report
{
    [Description("流程总体状况分析报表")]
    public class OverallReportPlugIn : AbstractDynamicFormPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
        }
    }
}
