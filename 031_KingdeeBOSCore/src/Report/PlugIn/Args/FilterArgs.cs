/*
 * Carries the filter string, sort string and custom filter data that report plugins fill in while
 * filter parameters are prepared. Helper methods append more conditions and sort terms to whatever
 * is already there.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    /// <summary>
    /// 过滤事件参数
    /// 使用参考:קK文件可使用SysReportModelPlugIn,SysReportViewPlugIn;动态表单使用DynamicFormModelPlugIn,DynamicFormViewPlugIn
    ///UIEvent:PrepareFilterParameter
    ///ModuleEvent
    /// </summary>
    public class FilterArgs : AbstractReportArgs
    {
        /// <summary>
        /// 过滤字符串
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 排序字符串
        /// </summary>
        public string SortString { get; set; }

        /// <summary>
        /// 自定义过滤信息
        /// </summary>
        public DynamicObject CustomFilter { get; set; }

        /// <summary>
        /// 在[KEY]=‘Filter'的动态表单使用时附加其它Filter,将附加Filter的字符串以AND方式拼入到FilterString里
        /// </summary>
        /// <param name="queryFilter">附加Filter字符串</param>
        public void AppendQueryFilter(string queryFilter)
        {
            this.FilterString = StringUtils.JoinFilterString(this.FilterString, queryFilter, "AND");
        }

        /// <summary>
        /// 在[KEY]=‘Filter'的动态表单使用时附加其它OrderBy,将附加OrderBy的字符串以“,”方式拼入到SortString里
        /// </summary>
        /// <param name="orderby">附加OrderBy字符串</param>
        public void AppendQueryOrderby(string orderby)
        {
            // An empty or whitespace SortString is replaced outright, even by a null orderby.
            // Otherwise a non-blank orderby is added after a comma, so "FDate" plus "FBillNo"
            // gives "FDate,FBillNo", and a blank orderby leaves SortString unchanged.
            if (string.IsNullOrWhiteSpace(SortString))
            {
                SortString = orderby;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(orderby))
                {
                    SortString = string.Format("{0},{1}", this.SortString, orderby);
                }
            }       
        }
    }
}
