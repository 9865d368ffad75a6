/*
 * Replaces the codes in the FResult column with labels loaded through ResManager: 1 approved, 2
 * rejected, 3 rescan image, 4 suspended. The value is compared as its string form, so an integer 1
 * and the text "1" both match. Any other value, including null, becomes an empty string; other
 * columns are left untouched.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心，任务质量明细表，表单插件")]
    public class QualityDetailRptEdit : AbstractSysReportPlugIn
    {
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FResult"))
            {
                var tmp = string.Empty;
                
                switch (System.Convert.ToString(args.Value))
                {
                    case "1":
                        tmp = ResManager.LoadKDString("审核通过", "002406000005847", SubSystemType.BOS);
                        
                        break;
                    case "2":
                        tmp = ResManager.LoadKDString("批退", "002406000005848", SubSystemType.BOS);
                        break;
                    case "3":
                        tmp = ResManager.LoadKDString("重扫影像", "002406000005849", SubSystemType.BOS);
                        break;
                    case "4":
                        tmp = ResManager.LoadKDString("暂挂", "002406000005850", SubSystemType.BOS);
                        break;
                    default:
                        break;
                }

                args.FormateValue = tmp;
            }
        }
    }
}
