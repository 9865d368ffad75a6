/*
 * Holds the chart style used when a report combines a grouped list with a chart, persisted as a
 * simple property.
 */
using System;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.WNReport.SqlOver
{
    /// <summary>
    /// 报表列表分组及图形混合显示类型
    /// </summary>
    [Serializable]
    public class WNSqlOverChartListInfo
    {
        public WNSqlOverChartListInfo()
        {
        }

        [SimpleProperty]
        public BOSEnums.Enu_ReportChartStyle ChartStyle { get; set; }
    }
}
