using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.ReportFilter
{
    /// <summary>
    /// 云报表（新）简易过滤方案实体类
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class SysReportFilterSchemeEntity : SchemeEntity
    {
        /// <summary>
        /// 构造云报表（新）简易过滤方案实体类
        /// </summary>
        public SysReportFilterSchemeEntity()
        {
        }
    }
}
