/*
 * Formats the FEfficient column of the personal efficiency report as finished quantity per unit of
 * duration, with two decimals. Title cells and all other columns keep their default formatting.
 */
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("个人效率统计表，表单插件")]
    public class PersonEfficientRptEdit : AbstractSysReportPlugIn
    {
        /// <summary>
        /// 效率单元格按完成数量与耗时计算
        /// </summary>
        /// <param name="args"></param>
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            if(args.CellType != BOSEnums.Enu_ReportCellType.TitleCell)
            {
                if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FEfficient"))
                {
                    decimal FDuration = Convert.IsDBNull(args.DataRow["FDuration"]) ? 0 : Convert.ToDecimal(args.DataRow["FDuration"]);
                    int FFinishedQty = Convert.IsDBNull(args.DataRow["FFinishedQty"]) ? 0 : Convert.ToInt32(args.DataRow["FFinishedQty"]);
                    // A null or zero duration shows "0" instead of dividing by zero.
                    if (Convert.IsDBNull(args.DataRow["FDuration"]) || FDuration == 0)
                    {
                        args.FormateValue = "0";
                        return;
                    }
                    // The int quantity is divided by the decimal duration, giving decimal
                    // division. For example, 7 finished over 2.5 gives "2.80".
                    args.FormateValue = (FFinishedQty / FDuration).ToString("##0.00");
                }
            }
        }
    }
}
