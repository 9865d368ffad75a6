namespace ValsaDex.ReportGSH
{
    using System;
    using System.ComponentModel;
    using Kingdee.BOS;
    using Kingdee.BOS.Core.Report.PlugIn.Args;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Core.Report.PlugIn;


    /// <summary>
    /// 【报表表单插件】优化日期格式
    /// 页面的插件 形态。
    /// </summary>
    [Description("【报表表单插件】优化日期格式")]
    [HotUpdate]
    public class ForgaldeRoPlugIn : AbstractSysReportPlugIn
    {
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            base.FormatCellValue(args);

            // 日期类型的列只显示年月日
            if (args.Header.ColType == SqlStorageType.SqlDatetime)
            {
                // Cells that are null or hold text that is not a date are left as they are,
                // so empty date cells stay blank.
                DateTime FormateValue;
                if (!DateTime.TryParse(Convert.ToString(args.FormateValue), out FormateValue))
                {
                    return;
                }
                String formatteStr = FormateValue.ToString("yyyy-MM-dd");
                // The formatted text replaces the value only for display, after the base
                // formatting has run.
                args.FormateValue = formatteStr;

            }


        }
    }
}
