/*
 * Formats the task-progress report's three rate columns as percentages and leaves every other cell
 * to the default formatting.
 */
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("任务进度统计表，表单插件")]
    public class AssignProcessRptEdit : AbstractSysReportPlugIn
    {
        private HashSet<string> _rateFieldKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "FWaitDistRate", "FTodoRate", "FFinishedRate" };

        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // 任务进度的 待分配率,待处理率,已处理率
            if (_rateFieldKeys.Contains(args.Header.Key))
            {
                // P2 multiplies by 100 and keeps two decimals, so 0.256 shows as 25.60 with a
                // culture-placed percent sign; the key set ignores case.
                args.FormateValue = Convert.ToDecimal(args.Value).ToString("P2");
            }
        }
    }
}
