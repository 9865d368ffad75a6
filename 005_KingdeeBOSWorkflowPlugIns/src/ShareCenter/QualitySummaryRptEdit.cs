/*
 * Formats four rate columns of a quality report as percentages with two decimals. Ordinary cells
 * show the stored value; for other cell types (the summary rows) the rate is recomputed from that
 * row's quantities. FAbnormalRate uses the sum of the reject, rescan and suspend quantities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心，任务质量统计表，表单插件")]
    public class QualitySummaryRptEdit : AbstractSysReportPlugIn
    {
        /// <summary>
        /// Matched ignoring case, like the EqualsIgnoreCase checks below.
        /// </summary>
        private HashSet<string> _rateFieldKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "FRejectRate", "FScanAgainRate", "FSuspendRate", "FAbnormalRate"
        };

        public override void FormatCellValue(FormatCellValueArgs args)
        {
            if (_rateFieldKeys.Contains(args.Header.Key))
            {
                if (args.CellType == default(BOSEnums.Enu_ReportCellType))
                {
                    // P2 multiplies by 100, so a stored 0.125 shows as 12.50 percent.
                    args.FormateValue = Convert.ToDecimal(args.Value).ToString("P2");
                    return;
                }

                // Convert.ToDecimal throws on DBNull, so the quantity columns of these rows must
                // hold values.
                decimal totalQty = Convert.ToDecimal(args.DataRow["FFinishedQty"]);
                decimal abnormalQty = 0;
                
                if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FRejectRate"))
                {
                    abnormalQty = Convert.ToDecimal(args.DataRow["FRejectQty"]);
                }
                else if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FScanAgainRate"))
                {
                    abnormalQty = Convert.ToDecimal(args.DataRow["FScanAgainQty"]);
                }
                else if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FSuspendRate"))
                {
                    abnormalQty = Convert.ToDecimal(args.DataRow["FSuspendQty"]);
                }
                else if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FAbnormalRate"))
                {
                    abnormalQty = Convert.ToDecimal(args.DataRow["FRejectQty"]) +
                                  Convert.ToDecimal(args.DataRow["FScanAgainQty"]) +
                                  Convert.ToDecimal(args.DataRow["FSuspendQty"]);
                }

                // A zero total is treated as 1, so the rate becomes the abnormal count itself: 3
                // rejects over 0 finished shows as 300.00 percent.
                if (totalQty == 0)
                {
                    totalQty = 1;
                }

                args.FormateValue = Convert.ToDecimal(abnormalQty / totalQty).ToString("P2");
            }
        }
    }
}
