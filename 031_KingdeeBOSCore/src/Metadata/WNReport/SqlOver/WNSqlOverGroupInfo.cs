/*
 * Holds the grouping style used when a report is shown as a grouped list, persisted as a simple
 * property.
 */
using System;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.WNReport.SqlOver
{
    /// <summary>
    /// 报表分组显示类型
    /// </summary>
    [Serializable]
    public class WNSqlOverGroupInfo
    {
        public WNSqlOverGroupInfo()
        {
        }

        [SimpleProperty]
        public BOSEnums.Enu_ReportGroupStyle GroupStyle { get; set; }
    }
}
