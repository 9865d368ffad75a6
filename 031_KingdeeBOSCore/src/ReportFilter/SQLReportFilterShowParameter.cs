/*
 * Show parameter for the SQL report filter form; it reuses the base web parameters and only
 * overwrites the form type entry.
 */
namespace Kingdee.BOS.Core.ReportFilter
{
    /// <summary>
    /// SQL报表过滤参数
    /// </summary>
    public class SQLReportFilterShowParameter : Core.CommonFilter.FilterShowParameter
    {
        /// <summary>
        /// 获取Web参数
        /// </summary>
        /// <returns></returns>
        public override Kingdee.BOS.JSON.JSONObject CreateWebParams()
        {
            Kingdee.BOS.JSON.JSONObject webParams = base.CreateWebParams();
            // Put after the base call, so this form type replaces whatever the base set.
            webParams.Put(FormConst.FORM_Type, FormConst.FORMTYPE_SQLREPORTFILTER);
            return webParams;
        }
    }
}
