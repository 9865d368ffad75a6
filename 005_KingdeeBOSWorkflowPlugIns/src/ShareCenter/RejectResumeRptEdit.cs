/*
 * Shows the two reject-rate columns of the rejection-reason report as percentages; the column keys
 * are matched ignoring case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Report.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心，批退原因统计表，表单插件")]
    public class RejectResumeRptEdit : AbstractSysReportPlugIn
    {
        /// <summary>
        /// 比例字段集合
        /// </summary>
        private HashSet<string> _rateFieldKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "FRejectTotalRate", "FRejectRate"
        };

        /// <summary>
        /// 比例单元格百分比转换
        /// </summary>
        /// <param name="args"></param>
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // "P2" multiplies by 100 and keeps two decimals, so 0.1234 shows as "12.34%" under the
            // current culture's percent format.
            if (_rateFieldKeys.Contains(args.Header.Key))
                args.FormateValue = Convert.ToDecimal(args.Value).ToString("P2");
        }
    }
}
