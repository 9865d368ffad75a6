/*
 * Holds the chart style used when a report is shown as a chart, persisted as a simple property.
 */
using System;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.WNReport.SqlOver
{
    /// <summary>
    /// 报表图形显示类型
    /// </summary>
    [Serializable]
    public class WNSqlOverChartInfo
    {
        public WNSqlOverChartInfo()
        {
        }

        [SimpleProperty]
        public BOSEnums.Enu_ReportChartStyle ChartStyle { get; set; }
    }
}
