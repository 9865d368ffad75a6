using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.Core.ReportFilter
{
    /// <summary>
    /// 报表简易过滤界面打开参数
    /// </summary>
    public class SysReportFilterOpenParameter : FilterOpenParameter
    {
        /// <summary>
        /// 构造报表简易过滤界面打开参数
        /// </summary>
        /// <param name="formID"></param>
        /// <param name="layoutID"></param>
        public SysReportFilterOpenParameter(string formID, string layoutID)
            : base(formID, layoutID)
        {

        }
    }
}
