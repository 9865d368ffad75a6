/*
 * Formats the FEfficient column of a report's non-default cell types (the total rows) as finished
 * quantity per day of duration, with two decimals; normal cells and other columns keep their
 * default text. A DBNull duration or quantity counts as 0, and a zero duration yields "0" instead
 * of dividing. For example, 7 finished over 2.5 days shows 2.80.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("个人任务排名表，取数插件")]
    public class PersonRankedRptEdit : AbstractSysReportPlugIn
    {
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // 普通单元格不处理，只处理合计行
            if (args.CellType == default(BOSEnums.Enu_ReportCellType))
            {
                return;
            }

            // 处理单位时间任务合计
            if (!StringUtils.EqualsIgnoreCase(args.Header.Key, "FEfficient"))
            {
                return;
            }

            decimal usedDays = Convert.IsDBNull(args.DataRow["FDuration"]) ? 0 : Convert.ToDecimal(args.DataRow["FDuration"]);
            int qty = Convert.IsDBNull(args.DataRow["FFinishedQty"]) ? 0 : Convert.ToInt32(args.DataRow["FFinishedQty"]);
                
            if (usedDays == 0)
            {
                args.FormateValue = "0";
                return;
            }
                
            args.FormateValue = ((decimal)qty / usedDays).ToString("##0.00");
        }
    }
}
