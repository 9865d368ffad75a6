/*
 * Builds the web parameters for the report filter form from the base filter's JSON parameters. It
 * sets only the form type entry to the report-filter type, so the client opens that form type
 * while the other base settings stay as built.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.Core.WNReportFilter
{
    /// <summary>
    /// 描述一个过滤窗体初始化所需的参数，如：列表数据、相关参数，以及一个通用过滤是否可用状态
    /// </summary>
    public class WNReportFilterShowParameter : Kingdee.BOS.Core.CommonFilter.FilterShowParameter
    {
        /// <summary>
        /// 构建当前过滤窗体中所对应的WEB参数
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateWebParams()
        {
            JSONObject formParam = base.CreateWebParams();
            formParam.Put(FormConst.FORM_Type, FormConst.FORMTYPE_WNREPORTFILTER);//改变窗体类型
            return formParam;
        }
    }
}
