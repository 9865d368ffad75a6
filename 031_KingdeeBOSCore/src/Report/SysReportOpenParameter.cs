/*
 * Open parameter for a system report: besides the filter parameter, it carries the organization id
 * used for data permissions and two switches, one for showing the filter area and one for opening
 * the data-connection detail page.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class SysReportOpenParameter : DynamicFormOpenParameter, IFilterOpenParamter
    {
        public SysReportOpenParameter(string formID, string layoutID) : base(formID, layoutID)
        {
        }

        public FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// 数据权限的使用组织ID
        /// </summary>
        public long UseOrgId { get; set; }

        /// <summary>
        /// 是否显示过滤区
        /// </summary>
        public bool IsShowFilter { get; set; }

        /// <summary>
        /// 是否打开数据连接详情页面
        /// </summary>
        public bool IsConnDetail { get; set; }
    }
}
