using System;

namespace Kingdee.BOS.Mobile.Report.ChartDataModel
{
    /// <summary>
    /// 仪表盘的统计数据
    /// </summary>
    [Serializable]
    public class GaugeChartData : BaseChartData<GaugeChartSeries,GaugeChartSeries.Data>
    {

    }
}
