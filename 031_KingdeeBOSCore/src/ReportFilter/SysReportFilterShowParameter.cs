/*
 * Show parameter for the simple report filter form; it reuses the base web parameters and
 * overwrites only the form type.
 */
namespace Kingdee.BOS.Core.ReportFilter
{
    /// <summary>
    /// 报表简易过滤参数（显示）
    /// </summary>
    public class SysReportFilterShowParameter : Core.CommonFilter.FilterShowParameter
    {
        /// <summary>
        /// 创建WEB参数
        /// </summary>
        /// <returns></returns>
        public override Kingdee.BOS.JSON.JSONObject CreateWebParams()
        {
            Kingdee.BOS.JSON.JSONObject webParams = base.CreateWebParams();
            // The form type is set from a literal string here, not from a FormConst member.
            webParams.Put(FormConst.FORM_Type, "sysreportfilter");
            return webParams;
        }
    }
}
